/*
 * Authorizes a product online and checks authorization through AuthorizationHelper.
 * AuthorizeOnLine fills a new helper with one LicenseInfo for the product and the fixed VERSIONID.
 * SendOnline then has AuthorizationHelper.GetXmlData build the XML, with AddProductNodesToXml as
 * the callback that writes the product nodes. The XML is posted to a SOAP service over HTTPS, and
 * the number it returns opens the licence web page. PrepareForAuthorization copies the protection
 * files next to the running assembly, guarded by a static flag so they are copied once per
 * process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.Windows.Forms;
using System.Xml;
using Jalnora.Common.Helpers.Protection;
using DalbeTo.Patterns.WorkWithPlusSetup.AuthorizeServiceReference;

namespace DalbeTo.Patterns.WorkWithPlusSetup.Authorization
{
	class WWPAuthorizationHelper
	{
		internal const byte PRODUCTID_FOR_WEB = 135;
		internal const byte PRODUCTID_FOR_WEB_TRIAL = 137;
		internal const byte PRODUCTID_FOR_NM = 138;
		internal const byte PRODUCTID_FOR_NM_TRIAL = 139;
		const byte VERSIONID = 16;

		const string AUTH_WEB_URL = "https://licensing.example/managelicence.aspx";
		const string AUTH_WEBSERVICE_URL = "https://licensing.example/webservice.aspx";

		List<LicenseInfo> m_productsToAdd;

		static bool m_prepared = false;

		/// <summary>
		/// A new helper is built for each call, so products from earlier calls never carry over
		/// into this request.
		/// </summary>
		internal static void  AuthorizeOnLine(byte productId)
		{
			WWPAuthorizationHelper helper = new WWPAuthorizationHelper();
			helper.m_productsToAdd = new List<LicenseInfo>()
			{
				new LicenseInfo()
				{ ProductId = productId, 
					VersionId = VERSIONID
				}
			};

			helper.SendOnline("GXAuthorize", null);
		}

		internal static bool IsAuthorized(byte productId)
		{
			return AuthorizationHelper.IsAuthorized(productId, VERSIONID);
		}

		private void AuthorizeOnline(object data)
		{
			BasicHttpBinding binding = new BasicHttpBinding();
			binding.Name = "WSDVelop";
			// Transport mode needs the https scheme that AUTH_WEBSERVICE_URL uses.
			binding.Security.Mode = BasicHttpSecurityMode.Transport;

			EndpointAddress endPointAddress = new EndpointAddress(AUTH_WEBSERVICE_URL);
			WSDVelopSoapPortClient webServiceClient = new WSDVelopSoapPortClient(binding, endPointAddress);

			int response = webServiceClient.Execute(data.ToString());
			// The service's integer becomes the whole query string, for example 42 gives
			// "managelicence.aspx?42".
			Help.ShowHelp(null, string.Format("{0}?{1}", AUTH_WEB_URL, response));
		}

		void AddProductNodesToXml(XmlWriter xtw)
		{
			// With no list, no product nodes are written, and SendOnline then throws.
			if (m_productsToAdd != null)
			{
				foreach (LicenseInfo lic in m_productsToAdd)
				{
					AuthorizationHelper.AddProductToXml(xtw, lic, AddProduct.SiteCode);
				}
			}
		}

		private void SendOnline(string xmlRootTag, Action<XmlWriter> addExtraAttributes)
		{
			string data = GetOnlineData(xmlRootTag, addExtraAttributes, AddProductNodesToXml);

			// A substring test on the finished XML, used to check that at least one product node
			// was written before anything is sent.
			if (data.Contains("<Product>"))
			{
				AuthorizeOnline(data);
			}
			else
			{
				throw new Exception("Internal Error: No products in " + xmlRootTag);
			}
		}

		private string GetOnlineData(string xmlRootTag, Action<XmlWriter> addExtraAttributes, Action<XmlWriter> addProducts)
		{
			return AuthorizationHelper.GetXmlData(xmlRootTag, addExtraAttributes, addProducts);
		}

		internal static void PrepareForAuthorization(string gxPath)
		{
			if (!m_prepared)
			{
				string thisDirectory = new FileInfo(Assembly.GetExecutingAssembly().Location).Directory.FullName;
				// The third argument overwrites any older copy already in the assembly's
				// directory.
				File.Copy(Path.Combine(gxPath, "ProtAuth.dll"), Path.Combine(thisDirectory, "ProtAuth.dll"), true);

				if (File.Exists(Path.Combine(gxPath, "Protect.ini")))
					File.Copy(Path.Combine(gxPath, "Protect.ini"), Path.Combine(thisDirectory, "Protect.ini"), true);

				// The flag is set only after the copies succeed, so a call that throws will retry
				// on its next call.
				m_prepared = true;
			}
		}
	}
}
