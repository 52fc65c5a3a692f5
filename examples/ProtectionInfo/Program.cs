/*
 * Prints what the protection library reports for one product and version given on the command
 * line: the protection version, the configured type and server, the site code, and the state and
 * error code of each licence returned. A wrong argument count or a value outside 0 to 255 prints
 * the usage line to standard error and returns 2; otherwise it returns 0.
 */
using System;
using Jalnora.Common.Helpers.Protection;

namespace ProtectionInfo
{
    /// <summary>
    /// Example: prints what the protection library says of one product and version.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            byte productId, versionId;
            if (args.Length != 2 || !byte.TryParse(args[0], out productId) || !byte.TryParse(args[1], out versionId))
            {
                Console.Error.WriteLine("usage: ProtectionInfo.exe <product id> <version id>");
                return 2;
            }

            ConfigType type;
            string server;
            AuthorizationHelper.GetConfig(out type, out server);
            Console.WriteLine("Protection version: {0}", AuthorizationHelper.GetProtectVersion());
            Console.WriteLine("Configuration: {0} {1}", type, server);
            Console.WriteLine("Site code: {0}", AuthorizationHelper.GetSiteCode(productId, versionId));

            LicenseInfo[] licenses = AuthorizationHelper.GetLicensesInformation(1, new byte[] { productId }, new byte[] { versionId });
            // A null result prints no licence lines.
            foreach (LicenseInfo license in licenses ?? new LicenseInfo[0])
                Console.WriteLine("License {0}.{1}: {2} (error {3})", license.ProductId, license.VersionId, license.Status, license.ErrorCode);
            return 0;
        }
    }
}
