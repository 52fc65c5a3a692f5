using System;
using DalbeTo.Patterns.WorkWithPlusSetup.Authorization;
using DalbeTo.Patterns.WorkWithPlusSetup.Controller;

namespace DalbeTo.Patterns.WorkWithPlusSetup
{
	static class Program
	{
		/// <summary>
		/// WorkWithPlusSetup.exe &lt;IDE folder&gt; [&lt;product id&gt;]: 0 when the product is authorized,
		/// 1 when authorization was requested online, 2 for a wrong command line, 3 when a step failed.
		/// </summary>
		[STAThread]
		internal static int Main(string[] args)
		{
			byte productId = WWPAuthorizationHelper.PRODUCTID_FOR_WEB;
			if (args.Length < 1 || args.Length > 2 || (args.Length == 2 && !byte.TryParse(args[1], out productId))
				|| (productId != WWPAuthorizationHelper.PRODUCTID_FOR_WEB && productId != WWPAuthorizationHelper.PRODUCTID_FOR_WEB_TRIAL
					&& productId != WWPAuthorizationHelper.PRODUCTID_FOR_NM && productId != WWPAuthorizationHelper.PRODUCTID_FOR_NM_TRIAL))
			{
				Console.Error.WriteLine("usage: WorkWithPlusSetup.exe <IDE folder> [<product id: 135, 137, 138 or 139>]");
				return 2;
			}

			try
			{
				Parameters parameters = new Parameters() { GxPath = args[0] };
				WWPAuthorizationHelper.PrepareForAuthorization(parameters.GxPath);

				if (WWPAuthorizationHelper.IsAuthorized(productId))
				{
					Console.WriteLine("Product {0} is authorized.", productId);
					return 0;
				}

				Console.WriteLine("Product {0} is not authorized; asking for authorization online.", productId);
				WWPAuthorizationHelper.AuthorizeOnLine(productId);
				return 1;
			}
			catch (Exception e)
			{
				// Mono exits 1 on an unhandled exception, which would read as "requested online".
				Console.Error.WriteLine(e.Message);
				return 3;
			}
		}
	}
}
