/*
 * Reads, installs, transfers and removes product licenses by calling into one of two native
 * libraries that export the same entry points, choosing between them on every call from the public
 * static ForceLocal flag. Public methods allocate StringBuilder buffers, call a private wrapper
 * that dispatches to the ProtAuth.dll or Protect.dll import, and turn the raw results into
 * LicenseInfo and KeyInfo objects, enum values or dictionaries. License queries come back from the
 * native side as XML, which GetLicensesInformation parses; the selection and renewal helpers then
 * filter that array. Uninstall and upgrade calls write their codes back onto the LicenseInfo
 * objects, and AddProductToXml and GetXmlData serialize those objects into an indented XML
 * document. For run control, Start hands out a runId that Check and End expect, and ForceLocal
 * should not change between those calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.XPath;
using System.Globalization;

namespace Jalnora.Common.Helpers.Protection
{
    /// <summary>
    /// The class keeps no instance state; every field and method it declares is static, so a
    /// setting such as ForceLocal applies to the whole process.
    /// </summary>
    public class AuthorizationHelper
    {
        #region Constant

        /// <summary>
        /// Library bound by the _Local imports, which the wrappers call when ForceLocal is true.
        /// </summary>
        private const string DLL_NAME_LOCAL = @"Protect.dll";
        /// <summary>
        /// Library bound by the _Com imports, which the wrappers call while ForceLocal is false,
        /// its initial value.
        /// </summary>
        private const string DLL_NAME_COM = @"ProtAuth.dll";

        /// <summary>
        /// Sentinel read from the remindDays attribute: exactly 65535 leaves IsLimitedByDays false,
        /// and any other parsed number, e.g. 30, sets it true with RemainDays = 30.
        /// </summary>
        private const int NO_DAYS_RESTRICTION = 65535;
        /// <summary>
        /// Same sentinel for remindRuns: 65535 leaves IsLimitedByRuns false, and any other parsed
        /// value marks the license as limited by runs.
        /// </summary>
        private const int NO_RUNS_RESTRICTION = 65535;
        /// <summary>
        /// The sizes below are StringBuilder capacities, and each one becomes the length of the
        /// writable buffer the marshaler hands to the native call that fills it. This one is for
        /// the config server name returned by GetConfig1.
        /// </summary>
        private const int CONFIG_STRING_SIZE = 100;
        private const int SITECODE_STRING_SIZE = 30;
        /// <summary>
        /// Used per code, so RegisterUpgrades multiplies it by the number of products: four
        /// products give a 200-character buffer for the comma-separated upgrade codes.
        /// </summary>
        private const int UNINSTALL_CODE_STRING_SIZE = 50;
        private const int ERROR_TEXT_STRING_SIZE = 1000;
        private const int LOG_FILENAME_STRING_SIZE = 260;
        /// <summary>
        /// The license id arrives as hexadecimal text, which ToByteArray turns into bytes; 32
        /// characters hold at most 16 bytes.
        /// </summary>
        private const int LICENSEID_STRING_SIZE = 32;
        private const int LICENSETO_STRING_SIZE = 120;

        #endregion

        #region Inner Classes

        /// <summary>
        /// Byte values passed as runLevel to the license queries and to StartProt1.
        /// </summary>
        public class RunLevel
        {
            public const byte Full = 1;
            public const byte Beta = 3;
        }

        /// <summary>
        /// Integer results of the native calls. OK is 0, and the uninstall and upgrade paths
        /// compare against it before copying codes onto LicenseInfo objects.
        /// </summary>
        public class ErrorCode
        {
            public const int OK = 0;
            public const int E_MAX_COPIES_REACHED = 5;
            public const int E_DATE_CHANGED_DOWN = 7;
            public const int E_NO_LICENSE_FOUND = 8;
            public const int E_TIME_RUNOUT = 10;
            public const int UNKNOWN_FAIL = 31;
            public const int E_TERMINAL_SERVER_SESSION = 33;
            public const int E_USER_NOT_AUTHORIZED = 34;
        }

        // Este struct es una réplica del mismo que está en la DLL.
        public struct ProductErrorInfo
        {
            /// <summary>
            /// Struct fields are laid out sequentially by default, so the declaration order here
            /// sets the layout and must keep matching the native struct it mirrors.
            /// </summary>
            public byte ProductId;
            public byte VersionId;
            public int ErrorCode;
            public string ErrorText;
            public string SiteKey;
        }

        /// <summary>
        /// StringWriter reports UTF-16 by default, and XmlTextWriter copies the writer's Encoding
        /// into the XML declaration. Overriding it makes GetXmlData emit encoding="utf-8" even
        /// though the result is a .NET string.
        /// </summary>
        class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding { get { return Encoding.UTF8; } }
        }

        #endregion

        #region Externs

        #region Com

        /// <summary>
        /// Imports from ProtAuth.dll. GetConfig1, SetConfig1 and IsUsingProtectionServer1 exist
        /// only here, so their wrappers return fixed values or do nothing in local mode.
        /// </summary>
        [DllImport(DLL_NAME_COM, EntryPoint = "SetLanguage1")]
        private static extern void SetLanguage1_Com(uint dwLCID);

        [DllImport(DLL_NAME_COM, EntryPoint = "GetConfig1")]
        private static extern int GetConfig1_Com(StringBuilder server);

        [DllImport(DLL_NAME_COM, EntryPoint = "SetConfig1")]
        private static extern void SetConfig1_Com(int type, string server, bool save);

        /// <summary>
        /// Takes parallel arrays, count entries long, of product, version and run level, and
        /// returns the XML that GetLicensesInformation parses into LicenseInfo objects.
        /// </summary>
        [DllImport(DLL_NAME_COM, EntryPoint = "GetLicensesInformation_3")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        private static extern string GetLicensesInformation3_Com(int count, byte[] productList, byte[] versionList, byte[] runLevelList, bool addCompatible);

        [DllImport(DLL_NAME_COM, EntryPoint="GetProductOrders1")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        private static extern string GetProductOrders1_Com();

        /// <summary>
        /// Upgrade registration without license ids. The caller splits the filled codesList buffer
        /// on commas and hands the pieces out in list order.
        /// </summary>
        [DllImport(DLL_NAME_COM, EntryPoint = "RegisterUpgrades1")]
        private static extern int RegisterUpgrades1_Com(int count, byte[] productList, byte[] versionList, StringBuilder codesList);

        /// <summary>
        /// Same as RegisterUpgrades1 but with a parallel array of UInt16 license ids.
        /// RegisterUpgrades picks it when any license id is nonzero.
        /// </summary>
        [DllImport(DLL_NAME_COM, EntryPoint = "RegisterUpgrades_2")]
        private static extern int RegisterUpgrades2_Com(int count, byte[] productList, byte[] versionList, UInt16[] licenseIdList, StringBuilder codesList);

        [DllImport(DLL_NAME_COM, EntryPoint = "GetSiteCode1")]
        private static extern void GetSiteCode1_Com(int intProd, int intVer, StringBuilder siteCode);

        [DllImport(DLL_NAME_COM, EntryPoint = "EncryptUserPass1")]
        [return: MarshalAs(UnmanagedType.LPStr)]
        private static extern string EncryptUserPass1_Com([MarshalAs(UnmanagedType.LPStr)] string text);

        [DllImport(DLL_NAME_COM, EntryPoint = "Authorize1")]
        private static extern int Authorize1_Com([MarshalAs(UnmanagedType.LPStr)] string siteCode, [MarshalAs(UnmanagedType.LPStr)] string licenseKey);

        [DllImport(DLL_NAME_COM, EntryPoint = "AuthorizeFromFile1")]
        private static extern int AuthorizeFromFile1_Com([MarshalAs(UnmanagedType.LPStr)] string encriptedSiteKey);

        /// <summary>
        /// Uninstall by product and version only; the native side writes the resulting code into
        /// uninstallCode.
        /// </summary>
        [DllImport(DLL_NAME_COM, EntryPoint = "UnInstall_3")]
        private static extern int Uninstall3_Com(byte productId, byte versionId, UInt16 count, StringBuilder uninstallCode);

        /// <summary>
        /// Uninstall that also names a license id. Every LicenseInfo-based Uninstall overload ends
        /// up here.
        /// </summary>
        [DllImport(DLL_NAME_COM, EntryPoint = "UnInstall_4")]
        private static extern int Uninstall4_Com(byte productId, byte versionId, UInt16 licenseId, UInt16 count, StringBuilder uninstallCode);

        [DllImport(DLL_NAME_COM, EntryPoint = "RegisterTransfer1")]
        private static extern int RegisterTransfer1_Com(byte productId, byte versionId, [MarshalAs(UnmanagedType.LPStr)] string filePath);

        [DllImport(DLL_NAME_COM, EntryPoint = "TransferIn1")]
        private static extern int TransferIn1_Com(byte productId, byte versionId, [MarshalAs(UnmanagedType.LPStr)] string filePath);

        [DllImport(DLL_NAME_COM, EntryPoint = "TransferOut1")]
        private static extern int TransferOut1_Com(byte productId, byte versionId, byte count, [MarshalAs(UnmanagedType.LPStr)] string filePath);

        [DllImport(DLL_NAME_COM, EntryPoint = "GetErrorText1")]
        private static extern void GetErrorText1_Com(int errorCode, StringBuilder errorDescription);

        [DllImport(DLL_NAME_COM, EntryPoint = "GetProtectVersion1")]
        [return: MarshalAs(UnmanagedType.LPStr)]
        private static extern string GetProtectVersion1_Com();

        [DllImport(DLL_NAME_COM, EntryPoint = "IsUsingProtectionServer1")]
        private static extern bool IsUsingProtectionServer1_Com();

        /// <summary>
        /// Reports whether logging is on, its destination as an int, the file name in a
        /// StringBuilder buffer and the maximum file size.
        /// </summary>
        [DllImport(DLL_NAME_COM, EntryPoint = "GetLogSettings1")]
        private static extern void GetLogSettings1_Com(out bool saveLog, out int logDest, StringBuilder fileName, out int fileMaxSize);

        [DllImport(DLL_NAME_COM, EntryPoint = "SetLogSettings1")]
        private static extern void SetLogSettings1_Com(bool saveLog, int logDest, string fileName, int fileMaxSize);

        /// <summary>
        /// A false return makes GetKeyInformation return null. On true, the out values and the
        /// three StringBuilder buffers carry the key's fields, with the start date split into day,
        /// month and year.
        /// </summary>
        [DllImport(DLL_NAME_COM, EntryPoint = "GetKeyInfo1")]
        private static extern bool GetKeyInfo1_Com(
            [MarshalAs(UnmanagedType.LPStr)] string key,
            out int keyVersion,
            out int copies,
            out byte flags,
            out byte runLevel,
            out int days,
            out int runs,
            StringBuilder licenseId,
            StringBuilder licenseTo,
            out int startDateDay, out int startDateMonth, out int startDateYear,
            StringBuilder siteCode);

        /// <summary>
        /// Returns a result code and, through runId, the handle that CheckProt1 and EndProt1 expect
        /// afterwards.
        /// </summary>
        [DllImport(DLL_NAME_COM, EntryPoint = "StartProt1")]
        private static extern int StartProt1_Com(
            byte productID,
            byte versionID,
            byte runLevel,
            Int32 checkElapse,
            [MarshalAs(UnmanagedType.LPStr)] string userName,
            [MarshalAs(UnmanagedType.LPStr)] string machineId,
            out Int32 runId);

        [DllImport(DLL_NAME_COM, EntryPoint = "CheckProt1")]
        private static extern bool CheckProt1_Com(Int32 runId);

        [DllImport(DLL_NAME_COM, EntryPoint = "EndProt1")]
        private static extern void EndProt1_Com(Int32 runId);

        #endregion

        #region Local

        /// <summary>
        /// Imports from Protect.dll. SetLogSettingsForProcess1 and SetEncryptLogPath1 exist only
        /// here, so their wrappers throw NotImplementedException while ForceLocal is false.
        /// </summary>
        [DllImport(DLL_NAME_LOCAL, EntryPoint = "SetLanguage1")]
        private static extern void SetLanguage1_Local(uint dwLCID);

        [DllImport(DLL_NAME_LOCAL, EntryPoint = "GetLicensesInformation_3")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        private static extern string GetLicensesInformation3_Local(int count, byte[] productList, byte[] versionList, byte[] runLevelList, bool addCompatible);

        [DllImport(DLL_NAME_LOCAL, EntryPoint = "GetProductOrders1")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        private static extern string GetProductOrders1_Local();

        [DllImport(DLL_NAME_LOCAL, EntryPoint = "RegisterUpgrades1")]
        private static extern int RegisterUpgrades1_Local(int count, byte[] productList, byte[] versionList, StringBuilder codesList);

        [DllImport(DLL_NAME_LOCAL, EntryPoint = "RegisterUpgrades_2")]
        private static extern int RegisterUpgrades2_Local(int count, byte[] productList, byte[] versionList, UInt16[] licenseIdList, StringBuilder codesList);

        [DllImport(DLL_NAME_LOCAL, EntryPoint = "GetSiteCode1")]
        private static extern void GetSiteCode1_Local(int intProd, int intVer, StringBuilder siteCode);

        [DllImport(DLL_NAME_LOCAL, EntryPoint = "EncryptUserPass1")]
        [return: MarshalAs(UnmanagedType.LPStr)]
        private static extern string EncryptUserPass1_Local([MarshalAs(UnmanagedType.LPStr)] string text);

        [DllImport(DLL_NAME_LOCAL, EntryPoint = "AuthorizeFromFile1")]
        private static extern int AuthorizeFromFile1_Local([MarshalAs(UnmanagedType.LPStr)] string encriptedSiteKey);

        [DllImport(DLL_NAME_LOCAL, EntryPoint = "Authorize1")]
        private static extern int Authorize1_Local([MarshalAs(UnmanagedType.LPStr)] string siteCode, [MarshalAs(UnmanagedType.LPStr)] string licenseKey);

        [DllImport(DLL_NAME_LOCAL, EntryPoint = "UnInstall_3")]
        private static extern int Uninstall3_Local(byte productId, byte versionId, UInt16 count, StringBuilder uninstallCode);

        [DllImport(DLL_NAME_LOCAL, EntryPoint = "UnInstall_4")]
        private static extern int Uninstall4_Local(byte productId, byte versionId, UInt16 licenseId, UInt16 count, StringBuilder uninstallCode);

        [DllImport(DLL_NAME_LOCAL, EntryPoint = "RegisterTransfer1")]
        private static extern int RegisterTransfer1_Local(byte productId, byte versionId, [MarshalAs(UnmanagedType.LPStr)] string filePath);

        [DllImport(DLL_NAME_LOCAL, EntryPoint = "TransferIn1")]
        private static extern int TransferIn1_Local(byte productId, byte versionId, [MarshalAs(UnmanagedType.LPStr)] string filePath);

        [DllImport(DLL_NAME_LOCAL, EntryPoint = "TransferOut1")]
        private static extern int TransferOut1_Local(byte productId, byte versionId, byte count, [MarshalAs(UnmanagedType.LPStr)] string filePath);

        [DllImport(DLL_NAME_LOCAL, EntryPoint = "GetErrorText1")]
        private static extern void GetErrorText1_Local(int errorCode, StringBuilder errorDescription);

        [DllImport(DLL_NAME_LOCAL, EntryPoint = "GetProtectVersion1")]
        [return: MarshalAs(UnmanagedType.LPStr)]
        private static extern string GetProtectVersion1_Local();

        [DllImport(DLL_NAME_LOCAL, EntryPoint = "GetLogSettings1")]
        private static extern void GetLogSettings1_Local(out bool saveLog, out int logDest, StringBuilder fileName, out int fileMaxSize);

        [DllImport(DLL_NAME_LOCAL, EntryPoint = "SetLogSettings1")]
        private static extern void SetLogSettings1_Local(bool saveLog, int logDest, string fileName, int fileMaxSize);

        [DllImport(DLL_NAME_LOCAL, EntryPoint = "SetLogSettingsForProcess1")]
        private static extern void SetLogSettingsForProcess1_Local(bool saveLog, int logDest, string fileName, int fileMaxSize);

        [DllImport(DLL_NAME_LOCAL, EntryPoint = "SetEncryptLogPath1")]
        private static extern int SetEncryptLogPath1_Local(string dirPath);

        [DllImport(DLL_NAME_LOCAL, EntryPoint = "GetKeyInfo1")]
        private static extern bool GetKeyInfo1_Local(
            [MarshalAs(UnmanagedType.LPStr)] string key,
            out int keyVersion,
            out int copies,
            out byte flags,
            out byte runLevel,
            out int days,
            out int runs,
            StringBuilder licenseId,
            StringBuilder licenseTo,
            out int startDateDay, out int startDateMonth, out int startDateYear,
            StringBuilder siteCode);

        [DllImport(DLL_NAME_LOCAL, EntryPoint = "StartProt1")]
        private static extern int StartProt1_Local(
            byte productID,
            byte versionID,
            byte runLevel,
            Int32 checkElapse,
            [MarshalAs(UnmanagedType.LPStr)] string userName,
            [MarshalAs(UnmanagedType.LPStr)] string machineId,
            out Int32 runId);

        [DllImport(DLL_NAME_LOCAL, EntryPoint = "CheckProt1")]
        private static extern bool CheckProt1_Local(Int32 runId);

        [DllImport(DLL_NAME_LOCAL, EntryPoint = "EndProt1")]
        private static extern void EndProt1_Local(Int32 runId);

        #endregion

        #endregion

        #region Config & Static

        /// <summary>
        /// Pattern used for StartDate in AddProductToXml. It is formatted with the invariant
        /// culture because "/" in a format string stands for the culture's date separator, and the
        /// invariant culture keeps it a slash.
        /// </summary>
        public static string GXAXmlDateFormat { get; private set; }
        /// <summary>
        /// The static constructor runs once before the first use of the class. Because the setter
        /// is private, callers can read the format but not change it.
        /// </summary>
        static AuthorizationHelper()
        {
            GXAXmlDateFormat = "yyyy/MM/dd";
        }

        /// <summary>
        /// Public mutable switch read by every wrapper at call time: true routes calls to
        /// Protect.dll, false to ProtAuth.dll. Changing it between related calls, e.g. Start and
        /// End, sends them to different libraries.
        /// </summary>
        public static bool ForceLocal = false;

        public static void SetLanguage(CultureInfo cultureInfo)
        {
            // The culture's LCID is passed as an int and cast to uint by SetLanguage1 before it
            // reaches either library.
            SetLanguage1(cultureInfo.LCID);
        }

        public static string GetProtectVersion()
        {
            return GetProtectVersion1();
        }

        public static bool IsUsingProtectionServer
        {
            get
            {
                // In local mode this reads false without calling any native code.
                return IsUsingProtectionServer1();
            }
        }

        /// <summary>
        /// Get Protect's setttings
        /// </summary>
        /// <param name="type"><see cref="ConfigType"/></param>
        /// <param name="server"></param>
        public static void GetConfig(out ConfigType type, out string server)
        {
            // The native side writes the server name into this buffer and returns the config type
            // as its result.
            StringBuilder buffer = new StringBuilder(CONFIG_STRING_SIZE);
            int intType = GetConfig1(buffer);
            // Only 0 and 1 are cast to ConfigType; any other result, e.g. -1 or 2, falls back to
            // ConfigType.Local. With ForceLocal set, GetConfig1 returns 0 without touching the
            // buffer, so server comes back empty.
            if ((intType < 0) || (intType > 1))
                type = ConfigType.Local;
            else
            {
                type = (ConfigType)intType;
            }
            server = buffer.ToString();
        }

        /// <summary>
        /// Set Protect's setttings
        /// </summary>
        /// <param name="type"></param>
        /// <param name="server"></param>
        public static void SetConfig(ConfigType type, string server)
        {
            // The third argument asks the library to save the setting. In local mode SetConfig1
            // ignores the call altogether.
            SetConfig1((int)type, server, true);
        }

        /// <summary>
        /// Get Protect's log settings
        /// </summary>
        /// <param name="saveLog"></param>
        /// <param name="type"></param>
        /// <param name="fileName"></param>
        /// <param name="fileMaxSize"></param>
        public static void GetLogSettings(out bool saveLog, out LogType type, out string fileName, out int fileMaxSize)
        {
            // The log file name comes back through this buffer, sized for a typical maximum path
            // length.
            StringBuilder buffer = new StringBuilder(LOG_FILENAME_STRING_SIZE);
            int intType;
            GetLogSettings1(out saveLog, out intType, buffer, out fileMaxSize);
            // Same clamp as GetConfig: an out-of-range destination, e.g. 5, is reported as
            // LogType.File.
            if ((intType < 0) || (intType > 1))
                type = LogType.File;
            else
            {
                type = (LogType)intType;
            }
            fileName = buffer.ToString();
        }

        /// <summary>
        /// Set Protect's log settings
        /// </summary>
        /// <param name="saveLog"></param>
        /// <param name="type"></param>
        /// <param name="fileName"></param>
        /// <param name="fileMaxSize"></param>
        public static void SetLogSettings(bool saveLog, LogType type, string fileName, int fileMaxSize)
        {
            SetLogSettings1(saveLog, (int)type, fileName, fileMaxSize);
        }

        /// <summary>
        /// Works only while ForceLocal is true; otherwise the wrapper throws
        /// NotImplementedException.
        /// </summary>
        public static void SetLogSettingsForProcess(bool saveLog, LogType type, string fileName, int fileMaxSize)
        {
            SetLogSettingsForProcess1(saveLog, (int)type, fileName, fileMaxSize);
        }


        /// <summary>
        /// Returns the native result code in local mode and throws NotImplementedException while
        /// ForceLocal is false.
        /// </summary>
        public static int SetEncryptLogPath(string dirPath)
        {
            return SetEncryptLogPath1(dirPath);
        }

        /// <summary>
        /// Get a services information
        /// </summary>
        /// <param name="count"></param>
        /// <param name="productList"></param>
        /// <param name="versionList"></param>
        /// <returns></returns>
        public static LicenseInfo[] GetLicensesInformation(int count, byte[] productList, byte[] versionList)
        {
            // Passes no run-level list, and the addCompatible argument receives the current value
            // of ForceLocal.
            return GetLicensesInformation(count, productList, versionList, null, ForceLocal);
        }

        public static LicenseInfo[] GetLicensesInformation(int count, byte[] productList, byte[] versionList, byte[] runLevelList, bool addCompatible = true)
        {
            string xml = GetLicensesInformation3(count, productList, versionList, runLevelList, addCompatible);
            // A null or empty reply gives null, not an empty array, so every caller below checks
            // for null before reading elements.
            if (String.IsNullOrEmpty(xml))
                return null;

            List<LicenseInfo> list = new List<LicenseInfo>();
            XmlDocument xDoc = new XmlDocument();
            // LoadXml throws XmlException on malformed text, and nothing here catches it.
            xDoc.LoadXml(xml);
            // One LicenseInfo is created for each License element under any LicensesInformation
            // element, in document order, so the array may hold several entries for the same
            // product and version.
            foreach (XPathNavigator xServ in xDoc.CreateNavigator().Select("//LicensesInformation/License"))
            {
                LicenseInfo licInfo = new LicenseInfo();
                // The object is added before its fields are set; since the list holds the
                // reference, the assignments below still show up in the returned array.
                list.Add(licInfo);

                Int32 valor;
                DateTime fecha;

                // GetAttribute returns an empty string for a missing attribute, so TryParse fails
                // and the property keeps its default. The same pattern holds for every numeric
                // attribute below.
                String lcValor = xServ.GetAttribute("productId", "");
                // The cast keeps only the low 8 bits in the default unchecked context, so a
                // productId of 256 would be stored as 0.
                if (Int32.TryParse(lcValor, out valor))
                    licInfo.ProductId = (byte)valor;

                lcValor = xServ.GetAttribute("versionId", "");
                if (Int32.TryParse(lcValor, out valor))
                    licInfo.VersionId = (byte)valor;

                lcValor = xServ.GetAttribute("runLevel", "");
                if (Int32.TryParse(lcValor, out valor))
                    licInfo.RunLevel = (byte)valor;

                lcValor = xServ.GetAttribute("licenseId", "");
                // Narrowed to UInt16; RegisterUpgrades later treats a nonzero LicenseId as the
                // signal to use RegisterUpgrades2.
                if (Int32.TryParse(lcValor, out valor))
                    licInfo.LicenseId = (UInt16)valor;

                licInfo.ProductName = xServ.GetAttribute("name", "");
                lcValor = xServ.GetAttribute("remindDays", "");
                // The two flags are set only when remindDays parses; a missing attribute leaves
                // IsLimitedByDays at its default.
                if (Int32.TryParse(lcValor, out valor))
                {
                    licInfo.RemainDays = valor;
                    licInfo.IsLimitedByDays = valor != NO_DAYS_RESTRICTION;
                }
                lcValor = xServ.GetAttribute("remindRuns", "");
                if (Int32.TryParse(lcValor, out valor))
                {
                    licInfo.RemainRuns = valor;
                    licInfo.IsLimitedByRuns = valor != NO_RUNS_RESTRICTION;
                }
                lcValor = xServ.GetAttribute("validDays", "");
                if (Int32.TryParse(lcValor, out valor))
                    licInfo.ValidDays = valor;

                lcValor = xServ.GetAttribute("validRuns", "");
                if (Int32.TryParse(lcValor, out valor))
                    licInfo.ValidRuns = valor;

                lcValor = xServ.GetAttribute("copies", "");
                if (Int32.TryParse(lcValor, out valor))
                    licInfo.Copies = valor;

                lcValor = xServ.GetAttribute("startDate", "");
                // The date is parsed with the invariant culture so the result does not depend on
                // the machine's regional settings; a failed parse leaves StartDate at its default.
                if (DateTime.TryParse(lcValor, CultureInfo.InvariantCulture, DateTimeStyles.None, out fecha))
                    licInfo.StartDate = fecha;

                lcValor = xServ.GetAttribute("errorCode", "");
                if (Int32.TryParse(lcValor, out valor))
                    licInfo.ErrorCode = valor;

                licInfo.ErrorText = xServ.GetAttribute("error", "");
                licInfo.Status = xServ.GetAttribute("status", "");
                // The fallback is computed only after ErrorCode and ErrorText are filled in: with
                // no status attribute it reads "Authorized" when IsAuthorized is true, and
                // otherwise copies the error text.
                if (String.IsNullOrEmpty(licInfo.Status))
                    licInfo.Status = (licInfo.IsAuthorized) ? "Authorized" : licInfo.ErrorText;

                // The path is relative to the current License element, so only that license's
                // Keys/Key children are added, as their text values.
                foreach (XPathNavigator xKey in xServ.Select("Keys/Key"))
                    licInfo.Keys.Add(xKey.Value);

                lcValor = xServ.GetAttribute("flags", "");
                // The integer is cast to KeyFlags without checking that it matches a defined
                // value.
                if (Int32.TryParse(lcValor, out valor))
                    licInfo.Flags = (KeyFlags)valor;
            }
            return list.ToArray();
        }

        /// <summary>
        /// Get a service information
        /// </summary>
        /// <param name="productId"></param>
        /// <param name="versionId"></param>
        /// <returns></returns>
        public static LicenseInfo GetLicenseInformation(byte productId, byte versionId)
        {
            // Prefers the first authorized entry. If none is authorized, it returns the first
            // entry so callers still get its error details, and it returns null only when there is
            // no data at all.
            LicenseInfo[] licInfo = GetLicensesInformation(1, new byte[] { productId }, new byte[] { versionId });
            if (licInfo == null || licInfo.Length < 1)
                return null;

            foreach (LicenseInfo li in licInfo)
                if (li.IsAuthorized)
                    return li;

            return licInfo[0];
        }

        public static LicenseInfo GetLicenseInformation(byte productId, byte versionId, byte runLevel)
        {
            // The addCompatible argument receives the current value of ForceLocal.
            return GetLicenseInformation(productId, versionId, runLevel, ForceLocal);
        }

        public static LicenseInfo GetLicenseInformation(byte productId, byte versionId, byte runLevel, bool addCompatible)
        {
            LicenseInfo[] licInfo = GetLicensesInformation(1, new byte[] { productId }, new byte[] { versionId }, new byte[] { runLevel }, addCompatible);
            if (licInfo == null || licInfo.Length < 1)
                return null;

            // An entry counts only when it is authorized and its RunLevel equals the one
            // requested; if none match, the first entry is returned even if it is not authorized.
            foreach (LicenseInfo li in licInfo)
                if (li.IsAuthorized && li.RunLevel == runLevel)
                    return li;
            return licInfo[0];
        }

        /// <summary>
        /// Utiliza el producto y versón recibidos como parámetro, y devuelve todas las licencias (o bien todas las licencias full, o bien todas las licencias beta) que corresponde a ese productversion, 
        /// la que surge con ese runlevel y todos los legacy que tengo que informar como validos por darme cuenta que son renovables
        /// </summary>
        /// <param name="productId"></param>
        /// <param name="versionId"></param>
        /// <param name="runLevel"></param>
        /// <returns></returns>
        public static IEnumerable<LicenseInfo> GetAllLicenseInformation(byte productId, byte versionId, byte runLevel)
        {
            // Returns an empty list when no data comes back. Otherwise it returns every authorized
            // entry at the requested run level, or else just the first entry. Example: entries
            // [unauthorized A, authorized B at level 1, authorized C at level 3] with runLevel 1
            // give [B].
            List<LicenseInfo> list = new List<LicenseInfo>();
            // The addCompatible argument receives the current value of ForceLocal.
            LicenseInfo[] licInfo = GetLicensesInformation(1, new byte[] { productId }, new byte[] { versionId }, new byte[] { runLevel }, ForceLocal);
            if (licInfo != null && licInfo.Length >= 1)
            {
                foreach (LicenseInfo li in licInfo)
                    if (li.IsAuthorized && li.RunLevel == runLevel)
                        list.Add(li);
                if (list.Count == 0)
                    list.Add(licInfo[0]);
            }
            return list;
        }

        public static List<LicenseInfo> GetLicensesToRenew(LicenseInfo[] allLicenses)
        {
            // Keeps at most one candidate per key and returns only those that are both renewable
            // and expired. allLicenses must not be null, because it is enumerated directly.
            Dictionary<Int32, LicenseInfo> licenseInfoRenewable = new Dictionary<int, LicenseInfo>();
            foreach (LicenseInfo licinfo in allLicenses)
            {
                // Legacy entries are skipped, as are entries that are neither OK nor expired, so
                // only OK or expired licenses can become candidates.
                if ((licinfo.IsLegacy) || ((!licinfo.IsOK) && (!licinfo.IsExpired)))
                    continue;

                LicenseInfo found;
                // The lookup key packs product and version into one int: product 3, version 2
                // gives (3 << 8) | 2 = 770.
                if (licenseInfoRenewable.TryGetValue((licinfo.ProductId << 8) | licinfo.VersionId, out found))
                {
                    // An existing day-limited candidate is replaced by one with no day limit, or
                    // by a day-limited one that starts later; an existing candidate without a day
                    // limit is never replaced.
                    if (found.IsLimitedByDays)
                    {
                        if (!licinfo.IsLimitedByDays || (licinfo.IsLimitedByDays && (licinfo.StartDate > found.StartDate)))
                        {
                            licenseInfoRenewable[licinfo.Identifier] = licinfo;
                        }
                    }
                }
                else
                {
                    licenseInfoRenewable[licinfo.Identifier] = licinfo;
                }
            }
            // Filtering happens after de-duplication, so a later, non-expired entry that displaced
            // an expired one drops that product from the result.
            return licenseInfoRenewable.Values.Where(licinfo => licinfo.IsRenewable && licinfo.IsExpired).ToList();
        }

        public static List<LicenseInfo> GetRenewableLicenses(LicenseInfo[] allLicenses)
        {
            // Same de-duplication as GetLicensesToRenew, but lookup and storage both use
            // Identifier. Only legacy entries are skipped, and the result keeps every renewable
            // candidate, whether expired or not.
            Dictionary<Int32, LicenseInfo> licenseInfoRenewable = new Dictionary<int, LicenseInfo>();
            foreach (LicenseInfo licinfo in allLicenses)
            {
                if (licinfo.IsLegacy)
                    continue;

                LicenseInfo found;
                if (licenseInfoRenewable.TryGetValue(licinfo.Identifier, out found))
                {
                    if (found.IsLimitedByDays)
                    {
                        if (!licinfo.IsLimitedByDays || (licinfo.IsLimitedByDays && (licinfo.StartDate > found.StartDate)))
                        {
                            licenseInfoRenewable[licinfo.Identifier] = licinfo;
                        }
                    }
                }
                else
                {
                    licenseInfoRenewable[licinfo.Identifier] = licinfo;
                }
            }

            return licenseInfoRenewable.Values.Where(licinfo => licinfo.IsRenewable).ToList();
        }

        /// <summary>
        /// Performs an authorization of the specified service using the instaled license. You don't need to provide the key.
        /// </summary>
        /// <param name="productId"></param>
        /// <param name="versionId"></param>
        /// <returns></returns>
        public static bool IsAuthorized(byte productId, byte versionId)
        {
            LicenseInfo licInfo = GetLicenseInformation(productId, versionId);
            // False both when no license data comes back and when the selected entry is not
            // authorized.
            return (licInfo != null) && licInfo.IsAuthorized;
        }

        public static bool IsAuthorized(byte productId, byte versionId, byte runLevel)
        {
            // Unlike the three-argument GetLicenseInformation overload, this passes addCompatible
            // as true explicitly.
            LicenseInfo licInfo = GetLicenseInformation(productId, versionId, runLevel, true);
            return (licInfo != null) && licInfo.IsAuthorized;
        }

        /// <summary>
        /// Get last machine SiteCode
        /// </summary>
        /// <returns></returns>
        public static string GetSiteCode(byte productId, byte versionId)
        {
            // The native side writes the site code for the product and version into this
            // 30-character buffer.
            StringBuilder sb = new StringBuilder(SITECODE_STRING_SIZE);
            GetSiteCode1(productId, versionId, sb);
            return sb.ToString();
        }

        /// <summary>
        /// Get Key Information
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static KeyInfo GetKeyInformation(string key)
        {
            int keyVersion, copies, days, runs;
            byte flags, runLevel;
            StringBuilder licenseId = new StringBuilder(LICENSEID_STRING_SIZE);
            StringBuilder licenseTo = new StringBuilder(LICENSETO_STRING_SIZE);
            int startDateDay, startDateMonth, startDateYear;
            StringBuilder siteCode = new StringBuilder(SITECODE_STRING_SIZE);

            // When the native call returns false, the method returns null and no KeyInfo is built.
            if (!GetKeyInfo1(
                key,
                out keyVersion,
                out copies,
                out flags,
                out runLevel,
                out days,
                out runs,
                licenseId,
                licenseTo,
                out startDateDay, out startDateMonth, out startDateYear,
                siteCode))
                return null;

            KeyInfo ki = new KeyInfo();
            ki.KeyString = key;
            ki.KeyVersion = keyVersion;
            ki.Copies = copies;
            ki.Flags = (KeyFlags)flags;
            ki.RunLevel = runLevel;
            ki.Days = days;
            ki.Runs = runs;
            // The license id arrives as hex text and is stored as bytes, e.g. "0A1B" becomes
            // {0x0A, 0x1B}.
            ki.LicenseId = ToByteArray(licenseId.ToString());
            ki.LicenseTo = licenseTo.ToString();
            // A year of 0 stands for no start date and maps to DateTime.MinValue. Otherwise the
            // DateTime constructor throws ArgumentOutOfRangeException if the month or day is out
            // of range.
            ki.StartDate = (startDateYear == 0) ? DateTime.MinValue : new DateTime(startDateYear, startDateMonth, startDateDay);
            ki.SiteCode = siteCode.ToString();
            return ki;
        }

        /// <summary>
        /// Decodes hex digits two at a time, in either case, and ignores any other character. For
        /// example "0a-1B" gives {0x0A, 0x1B}, and an odd trailing digit is dropped, so "ABC" gives
        /// {0xAB}.
        /// </summary>
        private static byte[] ToByteArray(string str)
        {
            List<byte> array = new List<byte>();
            int hex;
            // -1 means no high nibble is pending. Otherwise it holds the first digit already
            // multiplied by 16, e.g. 'A' gives 160, and the next digit is added to it.
            int highNibble = -1;
            foreach (char ch in str)
            {
                if ((ch >= '0') && (ch <= '9'))
                    hex = ch - '0';
                else if ((ch >= 'A') && (ch <= 'F'))
                    hex = 10 + ch - 'A';
                else if ((ch >= 'a') && (ch <= 'f'))
                    hex = 10 + ch - 'a';
                else
                    continue;

                if (highNibble < 0)
                {
                    highNibble = hex * 16;
                }
                else
                {
                    array.Add((byte)(hex + highNibble));
                    highNibble = -1;
                }
            }
            return array.ToArray();
        }

        #endregion

        #region Authorization

        /// <summary>
        /// Perform authorization with a key string
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <returns></returns>
        public static int Authorize(string licenseKey)
        {
            // An empty site code is passed, leaving it to the native side to authorize the key
            // without one.
            return Authorize1(String.Empty, licenseKey);
        }

        /// <summary>
        /// Perform authorization for a SiteCode with a key string
        /// </summary>
        /// <param name="siteCode"></param>
        /// <param name="licenseKey"></param>
        /// <returns></returns>
        public static int Authorize(string siteCode, string licenseKey)
        {
            return Authorize1(siteCode, licenseKey);
        }


        public static int AuthorizeFromFile(string encSiteKey)
        {
            // The encrypted site key string is passed to the selected library unchanged, and its
            // result code is returned as is.
            return AuthorizeFromFile1(encSiteKey);
        }

        #endregion

        #region Uninstall

        /// <summary>
        /// Perform an uninstall
        /// </summary>
        /// <param name="productId"></param>
        /// <param name="versionId"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static int Uninstall(byte productId, byte versionId, UInt16 count, out string uninstallCode)
        {
            // uninstallCode is copied from the buffer whatever the result, so only the return
            // value shows whether the code means anything.
            StringBuilder sb = new StringBuilder(UNINSTALL_CODE_STRING_SIZE);
            int result = Uninstall3(productId, versionId, count, sb);
            uninstallCode = sb.ToString();
            return result;
        }

        /// <summary>
        /// Perform an uninstall
        /// </summary>
        /// <param name="productId"></param>
        /// <param name="versionId"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static int Uninstall(byte productId, byte versionId, UInt16 licenseId, UInt16 count, out string uninstallCode)
        {
            // Same as the overload above, but routed to UnInstall_4 with the license id.
            StringBuilder sb = new StringBuilder(UNINSTALL_CODE_STRING_SIZE);
            int result = Uninstall4(productId, versionId, licenseId, count, sb);
            uninstallCode = sb.ToString();
            return result;
        }

        public static int Uninstall(LicenseInfo info, byte count)
        {
            string uninstallCode;
            // The byte count widens to UInt16 and goes through the license-id overload. The code
            // is stored on info only on OK, so a failure leaves any earlier UninstallCode in
            // place.
            int ret = Uninstall(info.ProductId, info.VersionId, info.LicenseId, count, out uninstallCode);
            if (ret == ErrorCode.OK)
            {
                info.UninstallCode = uninstallCode;
            }
            return ret;
        }

        public static int Uninstall(LicenseInfo info, UInt16 count)
        {
            string uninstallCode;
            // Same flow as the byte overload; on OK, info.UninstallCode holds the code that
            // AddProductToXml writes when given AddProduct.Uninstall.
            int ret = Uninstall(info.ProductId, info.VersionId, info.LicenseId, count, out uninstallCode);
            if (ret == ErrorCode.OK)
            {
                info.UninstallCode = uninstallCode;
            }
            return ret;
        }

        public static int UninstallAndGetXmlData(byte productId, byte versionId, byte count, out string xml)
        {
            xml = "";
            // The two-argument lookup picks the first authorized license, or the first entry, so
            // that is the license that gets uninstalled; no data at all returns UNKNOWN_FAIL with
            // xml left empty.
            LicenseInfo info = AuthorizationHelper.GetLicenseInformation(productId, versionId);
            if (info == null)
                return ErrorCode.UNKNOWN_FAIL;

            int ret = Uninstall(info, count);
            // On failure xml stays empty and the native error code is returned unchanged.
            if (ret != ErrorCode.OK)
                return ret;

            // Produces a GXAuthorize document with no extra attributes and one Product element,
            // whose UninstallCode comes from the Uninstall call above.
            xml = GetXmlData("GXAuthorize",
                null,
                (XmlWriter xtw) => { AddProductToXml(xtw, info, AddProduct.Uninstall); });

            return ErrorCode.OK;
        }

        #endregion

        #region Transfer & Upgrade

        public static Int32 RegisterTransfer(byte productId, byte versionId, String filePath)
        {
            // The transfer methods pass the file path through unchanged, and the selected
            // library's result code is returned as is.
            return RegisterTransfer1(productId, versionId, filePath);
        }

        public static Int32 TransferIn(byte productId, byte versionId, String filePath)
        {
            return TransferIn1(productId, versionId, filePath);
        }

        public static Int32 TransferOut(byte productId, byte versionId, byte count, String filePath)
        {
            return TransferOut1(productId, versionId, count, filePath);
        }

        /// <summary>
        /// Gathers parallel product, version and license-id arrays from the list, registers them in
        /// one native call, and then copies the returned comma-separated codes onto each
        /// LicenseInfo in order.
        /// </summary>
        public static int RegisterUpgrades(IEnumerable<LicenseInfo> list)
        {
            List<byte> productList = new List<byte>();
            List<byte> versionList = new List<byte>();
            List<ushort> licenseIdList = new List<ushort>();
            List<StringBuilder> codesList = new List<StringBuilder>();

            bool haveLicenseId = false;
            int result;
            foreach (LicenseInfo info in list)
            {
                productList.Add(info.ProductId);
                versionList.Add(info.VersionId);
                licenseIdList.Add(info.LicenseId);
                // A single nonzero license id sends the whole batch through RegisterUpgrades2; if
                // every id is 0, RegisterUpgrades1 is used and the id array is not sent.
                if (info.LicenseId != 0)
                    haveLicenseId = true;
            }

            StringBuilder codes = new StringBuilder(productList.Count * UNINSTALL_CODE_STRING_SIZE);
            if (haveLicenseId)
                result = RegisterUpgrades2(productList.Count, productList.ToArray(), versionList.ToArray(), licenseIdList.ToArray(), codes);
            else
                result = RegisterUpgrades1(productList.Count, productList.ToArray(), versionList.ToArray(), codes);
            if (result == ErrorCode.OK)
            {
                // Codes are handed out by position. With three licenses and "X,Y" returned, the
                // third keeps its previous UpgradeCode, and on any non-OK result none of them
                // change.
                string[] codeArray = codes.ToString().Split(',');
                int index = 0;
                // The list is enumerated a second time here, so the mapping depends on it
                // producing the same items in the same order both times.
                foreach (LicenseInfo info in list)
                {
                    if (index >= codeArray.Length)
                        break;

                    info.UpgradeCode = codeArray[index++];
                }
            }

            return result;
        }

        #endregion

        #region Run & Control service usage

        /// <summary>
        /// Parses a comma-separated list of key,value pairs into a dictionary; "3,7,5,2" gives {3:
        /// 7, 5: 2}. A null reply gives an empty dictionary.
        /// </summary>
        public static IDictionary<int, int> GetProductOrders()
        {
            Dictionary<int, int> orders = new Dictionary<int, int>();
            string values = GetProductOrders1();
            if (values != null)
            {
                // 0 means no key is pending, so a parsed 0 in the key position leaves the parser
                // still waiting, e.g. "0,4,9" gives {4: 9}, and a repeated key keeps its last
                // value.
                int key = 0;
                foreach (string value_str in values.Split(','))
                {
                    int val;
                    if (int.TryParse(value_str, out val))
                    {
                        if (key == 0)
                        {
                            key = val;
                            continue;
                        }
                        orders[key] = val;
                        key = 0;
                    }
                    else
                    {
                        // The first token that is not a number ends parsing, so "3,7,x,5,2" gives
                        // {3: 7}; a lone trailing key such as the 5 in "3,7,5" is dropped.
                        break;
                    }
                }
            }

            return orders;
        }

        public static Int32 Start(
            byte productID,
            byte versionID,
            byte runLevel,
            Int32 checkElapse,
            string userName,
            string machineId,
            out Int32 runId
            )
        {
            // The runId returned here is the handle to pass to Check and End. It belongs to
            // whichever library ForceLocal selected at this moment.
            return StartProt1(productID, versionID, runLevel, checkElapse, userName, machineId, out runId);
        }

        public static bool Check(Int32 runId)
        {
            // Goes to the library ForceLocal selects now, which must be the one that issued runId.
            return CheckProt1(runId);
        }

        public static void End(Int32 runId)
        {
            // Releases the run started by Start; ForceLocal must still select the same library.
            EndProt1(runId);
        }

        #endregion

        #region Others

        /// <summary>
        /// Get error text description for an error code
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public static string GetErrorText(int errorCode)
        {
            // The native side writes up to this buffer's capacity of text for the given code.
            StringBuilder sb = new StringBuilder(ERROR_TEXT_STRING_SIZE);
            GetErrorText1(errorCode, sb);
            return sb.ToString();
        }

        /// <summary>
        /// Get error text description for last error code
        /// </summary>
        /// <returns></returns>
        public static string GetLastErrorText()
        {
            // Passes 0, the same value as ErrorCode.OK, and returns whatever text the library
            // gives for it.
            return GetErrorText(0);
        }

        /// <summary>
        /// Writes an XML declaration, a root element with version and timezone attributes, optional
        /// extra attributes from the first callback, and a Products element filled by the second
        /// callback. addProducts must not be null, because it is invoked unconditionally.
        /// </summary>
        public static string GetXmlData(string xmlRootTag, Action<XmlWriter> addExtraAttributes, Action<XmlWriter> addProducts)
        {
            using (Utf8StringWriter strw = new Utf8StringWriter())
            {
                using (XmlTextWriter xtw = new XmlTextWriter(strw))
                {
                    // Children are indented with one tab per nesting level.
                    xtw.Formatting = Formatting.Indented;
                    xtw.Indentation = 1;
                    xtw.IndentChar = '\t';

                    xtw.WriteStartDocument();
                    xtw.WriteStartElement(xmlRootTag);
                    xtw.WriteAttributeString("version", "4.0");
                    // Records the Id of the local TimeZoneInfo, so dates written later in the
                    // document can be read against the machine's zone.
                    xtw.WriteAttributeString("timezone", TimeZoneInfo.Local.Id);
                    if (addExtraAttributes != null)
                        addExtraAttributes(xtw);

                    xtw.WriteStartElement("Products");
                    addProducts(xtw);
                    xtw.WriteEndElement();

                    xtw.WriteEndElement();
                    xtw.WriteEndDocument();
                }
                // The inner using has already disposed the XmlTextWriter, which flushes all
                // buffered output into strw before it is read.
                return strw.ToString();
            }
        }

        /// <summary>
        /// Meant to run as the addExtraAttributes callback, because XmlWriter accepts attributes
        /// only before an element's content. The user attribute is always written; psw is written
        /// only when pass is not null, and both values go through EncryptUserPass1.
        /// </summary>
        public static void AddUserPassToXml(XmlWriter xw, string user, string pass)
        {
            xw.WriteAttributeString("user", EncryptUserPass1(user));
            if (pass != null)
                xw.WriteAttributeString("psw", EncryptUserPass1(pass));
        }

        /// <summary>
        /// Writes one Product element whose content depends on whether the license is authorized
        /// and on which AddProduct bits are set in addFlag.
        /// </summary>
        public static void AddProductToXml(XmlWriter xw, LicenseInfo licInfo, AddProduct addFlag)
        {
            xw.WriteStartElement("Product");

            xw.WriteElementString("ProductID", licInfo.ProductId.ToString());
            xw.WriteElementString("VersionID", licInfo.VersionId.ToString());
            // The flags are tested bitwise, so AddProduct values can be combined, e.g. SiteCode
            // together with Uninstall.
            if ((addFlag & AddProduct.SiteCode) != 0)
                xw.WriteElementString("SiteCode", licInfo.SiteCode);

            xw.WriteElementString("IsAuthorized", (licInfo.IsAuthorized) ? "Yes" : "No");

            // StartDate, Copies, Type, Days, Runs and the Licenses list appear only for authorized
            // licenses; an unauthorized one gets just its ids, optional site code and IsAuthorized
            // = "No".
            if (licInfo.IsAuthorized)
            {
                xw.WriteElementString("StartDate", licInfo.StartDate.ToString(GXAXmlDateFormat, CultureInfo.InvariantCulture));
                xw.WriteElementString("Copies", licInfo.Copies.ToString());
                xw.WriteElementString("Type", (licInfo.IsConcurrent) ? "Concurrent" : "Nominal");
                xw.WriteElementString("Days", licInfo.ValidDays.ToString());
                xw.WriteElementString("Runs", licInfo.ValidRuns.ToString());

                // The Licenses wrapper is left out entirely when there are no keys, rather than
                // written empty.
                if (licInfo.Keys.Count > 0)
                {
                    xw.WriteStartElement("Licenses");
                    foreach (string key in licInfo.Keys)
                        xw.WriteElementString("License", key);
                    xw.WriteEndElement();
                }
            }

            // Both branches write an element named UninstallCode. When both bits are set,
            // UpgradeCode wins and the uninstall code is not written.
            if ((addFlag & AddProduct.UpgradeCode) != 0)
                xw.WriteElementString("UninstallCode", licInfo.UpgradeCode);
            else if ((addFlag & AddProduct.Uninstall) != 0)
                xw.WriteElementString("UninstallCode", licInfo.UninstallCode);

            xw.WriteEndElement();
        }
        #endregion

        #region Wrapper

        /// <summary>
        /// Every wrapper below reads ForceLocal on each call and forwards the arguments unchanged
        /// to the matching _Local or _Com import.
        /// </summary>
        static string GetLicensesInformation3(int count, byte[] productList, byte[] versionList, byte[] runLevelList, bool addCompatible)
        {
            return (ForceLocal) ? GetLicensesInformation3_Local(count, productList, versionList, runLevelList, addCompatible) : GetLicensesInformation3_Com(count, productList, versionList, runLevelList, addCompatible);
        }

        static string GetProductOrders1()
        {
            return (ForceLocal) ? GetProductOrders1_Local() : GetProductOrders1_Com();
        }

        static int RegisterUpgrades1(int count, byte[] productList, byte[] versionList, StringBuilder codesList)
        {
            return (ForceLocal) ? RegisterUpgrades1_Local(count, productList, versionList, codesList) : RegisterUpgrades1_Com(count, productList, versionList, codesList);
        }

        static int RegisterUpgrades2(int count, byte[] productList, byte[] versionList, UInt16[] licenseIdList, StringBuilder codesList)
        {
            return (ForceLocal) ? RegisterUpgrades2_Local(count, productList, versionList, licenseIdList, codesList) : RegisterUpgrades2_Com(count, productList, versionList, licenseIdList, codesList);
        }

        private static void SetLanguage1(int lcid)
        {
            // The LCID arrives as an int from CultureInfo and is cast to the uint the imports
            // declare.
            if (ForceLocal)
                SetLanguage1_Local((uint)lcid);
            else
                SetLanguage1_Com((uint)lcid);
        }

        private static string GetProtectVersion1()
        {
            return (ForceLocal) ? GetProtectVersion1_Local() : GetProtectVersion1_Com();
        }

        private static bool IsUsingProtectionServer1()
        {
            // Local mode reports no protection server without calling into either library.
            return (ForceLocal) ? false : IsUsingProtectionServer1_Com();
        }

        private static void GetLogSettings1(out bool saveLog, out int logDest, StringBuilder fileName, out int fileMaxSize)
        {
            if (ForceLocal)
                GetLogSettings1_Local(out saveLog, out logDest, fileName, out fileMaxSize);
            else
                GetLogSettings1_Com(out saveLog, out logDest, fileName, out fileMaxSize);
        }

        private static void SetLogSettings1(bool saveLog, int logDest, string fileName, int fileMaxSize)
        {
            if (ForceLocal)
                SetLogSettings1_Local(saveLog, logDest, fileName, fileMaxSize);
            else
                SetLogSettings1_Com(saveLog, logDest, fileName, fileMaxSize);
        }

        private static void SetLogSettingsForProcess1(bool saveLog, int logDest, string fileName, int fileMaxSize)
        {
            // No ProtAuth.dll import exists for this entry point, so non-local mode throws.
            if (ForceLocal)
                SetLogSettingsForProcess1_Local(saveLog, logDest, fileName, fileMaxSize);
            else
                throw new NotImplementedException();
        }

        private static int SetEncryptLogPath1(string dirPath)
        {
            // Returns the native result in local mode; the throw below handles every other case.
            if (ForceLocal)
                return SetEncryptLogPath1_Local(dirPath);
            throw new NotImplementedException();
        }

        private static int GetConfig1(StringBuilder server)
        {
            // In local mode the config type is reported as 0 and the server buffer is left
            // untouched.
            return (ForceLocal) ? 0 : GetConfig1_Com(server);
        }

        private static void SetConfig1(int type, string server, bool save)
        {
            // Config changes are sent only to ProtAuth.dll; local mode ignores them.
            if (!ForceLocal)
                SetConfig1_Com(type, server, save);
        }

        private static void GetSiteCode1(int intProd, int intVer, StringBuilder siteCode)
        {
            if (ForceLocal)
                GetSiteCode1_Local(intProd, intVer, siteCode);
            else
                GetSiteCode1_Com(intProd, intVer, siteCode);
        }

        static string EncryptUserPass1(string text)
        {
            // Used by AddUserPassToXml for both the user and the password values.
            return (ForceLocal) ? EncryptUserPass1_Local(text) : EncryptUserPass1_Com(text);
        }

        private static int AuthorizeFromFile1(string encSiteKey)
        {
            return (ForceLocal) ? AuthorizeFromFile1_Local(encSiteKey) : AuthorizeFromFile1_Com(encSiteKey);
        }

        private static int Authorize1(string siteCode, string licenseKey)
        {
            return (ForceLocal) ? Authorize1_Local(siteCode, licenseKey) : Authorize1_Com(siteCode, licenseKey);
        }

        private static int Uninstall3(byte productId, byte versionId, UInt16 count, StringBuilder uninstallCode)
        {
            return (ForceLocal) ? Uninstall3_Local(productId, versionId, count, uninstallCode) : Uninstall3_Com(productId, versionId, count, uninstallCode);
        }

        private static int Uninstall4(byte productId, byte versionId, UInt16 licenseId, UInt16 count, StringBuilder uninstallCode)
        {
            return (ForceLocal) ? Uninstall4_Local(productId, versionId, licenseId, count, uninstallCode) : Uninstall4_Com(productId, versionId, licenseId, count, uninstallCode);
        }

        static Int32 RegisterTransfer1(byte productId, byte versionId, string filePath)
        {
            return (ForceLocal) ? RegisterTransfer1_Local(productId, versionId, filePath) : RegisterTransfer1_Com(productId, versionId, filePath);
        }

        static Int32 TransferIn1(byte productId, byte versionId, string filePath)
        {
            return (ForceLocal) ? TransferIn1_Local(productId, versionId, filePath) : TransferIn1_Com(productId, versionId, filePath);
        }

        static Int32 TransferOut1(byte productId, byte versionId, byte count, string filePath)
        {
            return (ForceLocal) ? TransferOut1_Local(productId, versionId, count, filePath) : TransferOut1_Com(productId, versionId, count, filePath);
        }

        private static void GetErrorText1(int errorCode, StringBuilder errorDescription)
        {
            if (ForceLocal)
                GetErrorText1_Local(errorCode, errorDescription);
            else
                GetErrorText1_Com(errorCode, errorDescription);
        }

        private static bool GetKeyInfo1(string key, out int keyVersion, out int copies, out byte flags, out byte runLevel, out int days, out int runs, StringBuilder licenseId, StringBuilder licenseTo, out int startDateDay, out int startDateMonth, out int startDateYear, StringBuilder siteCode)
        {
            // Out parameters are assigned by whichever import runs, which satisfies C#'s rule that
            // every out value is set before return.
            return (ForceLocal) ?
                GetKeyInfo1_Local(key, out keyVersion, out copies, out flags, out runLevel, out days, out runs, licenseId, licenseTo, out startDateDay, out startDateMonth, out startDateYear, siteCode) :
                GetKeyInfo1_Com(key, out keyVersion, out copies, out flags, out runLevel, out days, out runs, licenseId, licenseTo, out startDateDay, out startDateMonth, out startDateYear, siteCode);
        }

        private static int StartProt1(byte productID, byte versionID, byte runLevel, int checkElapse, string userName, string machineId, out int runId)
        {
            // The runId written here is meaningful only to the library that produced it.
            return (ForceLocal) ?
                StartProt1_Local(productID, versionID, runLevel, checkElapse, userName, machineId, out runId) :
                StartProt1_Com(productID, versionID, runLevel, checkElapse, userName, machineId, out runId);
        }

        private static bool CheckProt1(int runId)
        {
            return (ForceLocal) ? CheckProt1_Local(runId) :
                CheckProt1_Com(runId);
        }

        private static void EndProt1(int runId)
        {
            // Ends the run on the currently selected library; if ForceLocal changed since Start,
            // the runId goes to the other library.
            if (ForceLocal)
                EndProt1_Local(runId);
            else
                EndProt1_Com(runId);
        }


        #endregion
    }
}
