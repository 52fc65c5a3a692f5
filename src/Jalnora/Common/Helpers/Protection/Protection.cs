namespace Jalnora.Common.Helpers.Protection
{
	/// <summary>
	/// Add product flags
	/// </summary>
	[System.Flags()]
	public enum AddProduct : int
	{
		/// <summary>
		/// None
		/// </summary>
		None = 0,
		/// <summary>
		/// Add _SITE_CODE in LicenseKey protected
		/// </summary>
		SiteCode = 1,
		/// <summary>
		/// Add _UPGRADE_CODE in LicenseKey protected
		/// </summary>
		UpgradeCode = 2,        
		/// <summary>
		/// Add _UNINSTALL in LicenseKey protected
		/// </summary>
		Uninstall = 4
	}

	/// <summary>
	/// Security logging type 
	/// </summary>
	public enum LogType : int
	{
		/// <summary>
		/// File
		/// </summary>
		File = 0,
		/// <summary>
		/// Event Log
		/// </summary>
		EventLog = 1
	}

	/// <summary>
	/// Protection Flags
	/// </summary>
	[System.Flags()]
	public enum KeyFlags : byte
	{
		/// <summary>
		/// No flag set
		/// </summary>
		NotSet = 0,

		/// <summary>
		/// An 'Nominal' LicenseKey does not allow upgrade
		/// </summary>
		Nominal = 0x80,
		
		/// <summary>
		/// An 'Nominal' LicenseKey does allow upgrade
		/// </summary>
		Nominal_ChangeAllowed = 0x40,

		/// <summary>
		/// An 'Upgrade' LicenseKey does need an Old key (e.g. to change domain)
		/// </summary>
		Upgrade = 0x20,

		/// <summary>
		/// A 'mixed' LicenseKey is generated with 'admin_orig:user_new' values
		/// </summary>
		Mixed = 0x10,

		/// <summary>
		/// A 'renewable' LicenseKey can be checked further for validity
		/// </summary>
		Renewable = 0x8
	}

	/// <summary>
	/// Protection Configuration Type
	/// </summary>
	public enum ConfigType : int
	{
		/// <summary>
		/// Not RemoteHosted Protection
		/// </summary>
		Local = 0,
		/// <summary>
		/// RemoteHosted Protection
		/// </summary>
		Remote = 1
	}
	
	/// <summary>
	/// Callback to get the LicenseKey.
	/// It must return the complete LicenseKey with the format: user name : License Key
	/// </summary>
	public delegate string LicenseKeyCallback();
}
