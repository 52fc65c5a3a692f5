/*
 * Checks how the protection helper behaves on a machine with no licences: every lookup reports
 * E_NO_LICENSE_FOUND, every authorization, uninstall, transfer and upgrade is refused without
 * changing the codes handed in, and configuration and log settings read back as set. The helper
 * keeps its state in statics, so the class joins the shared "Protection" collection, which xUnit
 * runs one test at a time, and each test restores what it changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalnora.Common.Helpers.Protection;
using Xunit;

namespace WorkWithPlusSetup.Tests
{
    [Collection("Protection")]
    public class AuthorizationHelperTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own random folder under
        /// the temp path, created in the constructor and removed with its contents in Dispose.
        /// </summary>
        readonly string m_tempDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public AuthorizationHelperTests()
        {
            Directory.CreateDirectory(m_tempDir);
        }

        public void Dispose()
        {
            // ForceLocal is static; resetting it here keeps a test that fails midway from leaving
            // local mode on for the tests that follow.
            AuthorizationHelper.ForceLocal = false;
            Directory.Delete(m_tempDir, true);
        }

        [Fact]
        public void LicenceInformationSaysNotAuthorizedWithTheErrorTextAsStatus()
        {
            // Asks for two product and version pairs at once; the count matches the array lengths,
            // and the entries come back in the order asked.
            LicenseInfo[] licenses = AuthorizationHelper.GetLicensesInformation(2, new byte[] { 135, 137 }, new byte[] { 16, 16 });
            Assert.Equal(new[] { 135, 137 }, licenses.Select(l => (int)l.ProductId));
            foreach (LicenseInfo license in licenses)
            {
                Assert.False(license.IsAuthorized);
                Assert.Equal(AuthorizationHelper.ErrorCode.E_NO_LICENSE_FOUND, license.ErrorCode);
                // With no licence, Status holds the error text of the code rather than a separate
                // message.
                Assert.Equal(AuthorizationHelper.GetErrorText(license.ErrorCode), license.Status);
            }

            Assert.Equal(138, AuthorizationHelper.GetLicenseInformation(138, 16).ProductId);
            // The run level asked for is carried on the single entry returned.
            Assert.Equal(AuthorizationHelper.RunLevel.Beta,
                AuthorizationHelper.GetAllLicenseInformation(138, 16, AuthorizationHelper.RunLevel.Beta).Single().RunLevel);
            Assert.False(AuthorizationHelper.IsAuthorized(135, 16));
            Assert.False(AuthorizationHelper.IsAuthorized(135, 16, AuthorizationHelper.RunLevel.Full));
        }

        [Fact]
        public void AuthorizationIsRefused()
        {
            string siteCode = AuthorizationHelper.GetSiteCode(135, 16);
            // A key is refused whether it is given alone or with the product's site code, a key
            // file is refused too, and no key information is found.
            Assert.NotEqual(AuthorizationHelper.ErrorCode.OK, AuthorizationHelper.Authorize("user:KEY"));
            Assert.NotEqual(AuthorizationHelper.ErrorCode.OK, AuthorizationHelper.Authorize(siteCode, "user:KEY"));
            Assert.NotEqual(AuthorizationHelper.ErrorCode.OK, AuthorizationHelper.AuthorizeFromFile("encrypted"));
            Assert.Null(AuthorizationHelper.GetKeyInformation("user:KEY"));
        }

        [Fact]
        public void UninstallFailsAndKeepsTheOldCodeAndNoXml()
        {
            string code;
            Assert.Equal(AuthorizationHelper.ErrorCode.E_NO_LICENSE_FOUND, AuthorizationHelper.Uninstall(135, 16, 1, out code));

            LicenseInfo info = new LicenseInfo { ProductId = 135, VersionId = 16, LicenseId = 7, UninstallCode = "before" };
            // A refused uninstall must leave the code on the LicenseInfo as it was.
            Assert.Equal(AuthorizationHelper.ErrorCode.E_NO_LICENSE_FOUND, AuthorizationHelper.Uninstall(info, (byte)1));
            Assert.Equal("before", info.UninstallCode);

            string xml;
            Assert.Equal(AuthorizationHelper.ErrorCode.E_NO_LICENSE_FOUND, AuthorizationHelper.UninstallAndGetXmlData(135, 16, 1, out xml));
            // On failure the XML out value is the empty string, not null.
            Assert.Equal("", xml);
        }

        [Fact]
        public void TransferIsRegisteredInItsFileButRefused()
        {
            string file = Path.Combine(m_tempDir, "transfer.txt");
            // Registering a transfer succeeds without a licence: the file written names the
            // product and carries this machine's site code. A path inside a folder that does not
            // exist gives a non-zero result.
            Assert.Equal(0, AuthorizationHelper.RegisterTransfer(135, 16, file));
            string text = File.ReadAllText(file);
            Assert.Contains("ProductID=135", text);
            Assert.Contains(AuthorizationHelper.GetSiteCode(135, 16), text);
            Assert.NotEqual(0, AuthorizationHelper.RegisterTransfer(135, 16, Path.Combine(m_tempDir, "missing", "transfer.txt")));

            // Moving the licence out or in is refused, even with the registration file just
            // written.
            Assert.NotEqual(0, AuthorizationHelper.TransferOut(135, 16, 1, file));
            Assert.NotEqual(0, AuthorizationHelper.TransferIn(135, 16, file));
        }

        [Fact]
        public void RegisterUpgradesFailsAndLeavesTheCodes()
        {
            List<LicenseInfo> list = new List<LicenseInfo>
            {
                new LicenseInfo { ProductId = 135, VersionId = 16, UpgradeCode = "old1" },
                new LicenseInfo { ProductId = 138, VersionId = 16, UpgradeCode = "old2" }
            };
            Assert.Equal(AuthorizationHelper.ErrorCode.E_NO_LICENSE_FOUND, AuthorizationHelper.RegisterUpgrades(list));
            // A second call, with a licence id set on one entry, is refused the same way.
            list[1].LicenseId = 3;
            Assert.Equal(AuthorizationHelper.ErrorCode.E_NO_LICENSE_FOUND, AuthorizationHelper.RegisterUpgrades(list));
            // Neither call changes the upgrade codes.
            Assert.Equal(new[] { "old1", "old2" }, list.Select(l => l.UpgradeCode));
        }

        [Fact]
        public void NoProductOrdersAndNoRunCanStart()
        {
            Assert.Empty(AuthorizationHelper.GetProductOrders());

            int runId;
            Assert.Equal(AuthorizationHelper.ErrorCode.E_NO_LICENSE_FOUND,
                AuthorizationHelper.Start(135, 16, AuthorizationHelper.RunLevel.Full, 60, "user", "machine", out runId));
            // runId holds whatever the refused Start left in it; Check must be false for it, and
            // End must accept it without throwing.
            Assert.False(AuthorizationHelper.Check(runId));
            AuthorizationHelper.End(runId);
        }

        [Fact]
        public void ConfigurationRoundTripsAndTellsWhetherAServerIsUsed()
        {
            ConfigType type;
            string server;
            AuthorizationHelper.SetConfig(ConfigType.Remote, "protsrv");
            AuthorizationHelper.GetConfig(out type, out server);
            Assert.Equal(ConfigType.Remote, type);
            Assert.Equal("protsrv", server);
            // A remote configuration counts as using a protection server.
            Assert.True(AuthorizationHelper.IsUsingProtectionServer);

            // The local library has no server mode.
            AuthorizationHelper.ForceLocal = true;
            Assert.False(AuthorizationHelper.IsUsingProtectionServer);
            AuthorizationHelper.ForceLocal = false;

            // The test ends on the local configuration with no server, which the remaining tests
            // in the collection then see.
            AuthorizationHelper.SetConfig(ConfigType.Local, "");
            AuthorizationHelper.GetConfig(out type, out server);
            Assert.Equal(ConfigType.Local, type);
            Assert.Equal("", server);
            Assert.False(AuthorizationHelper.IsUsingProtectionServer);
        }

        [Fact]
        public void LogSettingsRoundTripAndFailuresAreLogged()
        {
            string log = Path.Combine(m_tempDir, "protect.log");
            bool saveLog;
            LogType type;
            string fileName;
            int maxSize;
            try
            {
                AuthorizationHelper.SetLogSettings(true, LogType.File, log, 1000);
                AuthorizationHelper.GetLogSettings(out saveLog, out type, out fileName, out maxSize);
                // The four settings come back as set, compared together as one tuple.
                Assert.Equal(Tuple.Create(true, LogType.File, log, 1000), Tuple.Create(saveLog, type, fileName, maxSize));

                // The log file itself is passed as the transfer file; the refusal must be written
                // to that log, with "error 8" in its text.
                AuthorizationHelper.TransferOut(135, 16, 1, log);
                Assert.Contains("error 8", File.ReadAllText(log));
            }
            finally
            {
                // Logging is switched off in finally, so a failed assertion does not leave file
                // logging on for the rest of the collection.
                AuthorizationHelper.SetLogSettings(false, LogType.EventLog, "", 0);
            }
            AuthorizationHelper.GetLogSettings(out saveLog, out type, out fileName, out maxSize);
            Assert.Equal(Tuple.Create(false, LogType.EventLog, "", 0), Tuple.Create(saveLog, type, fileName, maxSize));
        }

        [Fact]
        public void LocalOnlyCallsNeedForceLocal()
        {
            // Without ForceLocal, these two calls throw NotImplementedException.
            Assert.Throws<NotImplementedException>(() => AuthorizationHelper.SetEncryptLogPath(m_tempDir));
            Assert.Throws<NotImplementedException>(() => AuthorizationHelper.SetLogSettingsForProcess(true, LogType.File, "x.log", 10));

            AuthorizationHelper.ForceLocal = true;
            Assert.Equal(0, AuthorizationHelper.SetEncryptLogPath(m_tempDir));
            // A folder that does not exist gives a non-zero result.
            Assert.NotEqual(0, AuthorizationHelper.SetEncryptLogPath(Path.Combine(m_tempDir, "missing")));

            string log = Path.Combine(m_tempDir, "process.log");
            AuthorizationHelper.SetLogSettingsForProcess(true, LogType.File, log, 10);
            bool saveLog;
            LogType type;
            string fileName;
            int maxSize;
            AuthorizationHelper.GetLogSettings(out saveLog, out type, out fileName, out maxSize);
            // Process logging is switched off before the asserts, so a failure does not leave it
            // on.
            AuthorizationHelper.SetLogSettingsForProcess(false, LogType.File, "", 0);
            Assert.True(saveLog);
            Assert.Equal(log, fileName);
        }

        [Fact]
        public void SiteCodeIsTheSameEachTime()
        {
            string siteCode = AuthorizationHelper.GetSiteCode(135, 16);
            Assert.NotEmpty(siteCode);
            Assert.Equal(siteCode, AuthorizationHelper.GetSiteCode(135, 16));
            // LicenseInfo.SiteCode gives the same value as asking the helper for that product and
            // version.
            Assert.Equal(siteCode, new LicenseInfo { ProductId = 135, VersionId = 16 }.SiteCode);
        }

        [Fact]
        public void LastErrorTextIsThatOfTheLastFailure()
        {
            AuthorizationHelper.TransferOut(135, 16, 1, "unused");
            Assert.Equal(AuthorizationHelper.GetErrorText(AuthorizationHelper.ErrorCode.E_NO_LICENSE_FOUND), AuthorizationHelper.GetLastErrorText());
            int refused = AuthorizationHelper.Authorize("user:KEY");
            // After a later refusal, the last error text follows the new code: it must differ from
            // the no-licence text and equal the text of that refusal.
            Assert.NotEqual(AuthorizationHelper.GetErrorText(AuthorizationHelper.ErrorCode.E_NO_LICENSE_FOUND), AuthorizationHelper.GetLastErrorText());
            Assert.Equal(AuthorizationHelper.GetErrorText(refused), AuthorizationHelper.GetLastErrorText());
        }
    }
}
