/*
 * Settable flags and the path, grouped so they can be passed around as one object.
 */
namespace DalbeTo.Patterns.WorkWithPlusSetup.Controller
{
	internal class Parameters
	{
		internal bool NoJSCheck { get; set; }
		internal bool NoCheck { get; set; }
		internal bool NoUI { get; set; }
		internal string GxPath { get; set; }

		internal bool IsServer { get; set; }

		internal bool AllowReadOnly { get; set; }
	}
}
