/*
 * Checks the two halves of online authorization. One test prepares the folder the helper runs from
 * with the library and configuration of an IDE folder; the other sends a request for a product and
 * opens the licence page. AssertRequestedOnline is shared with ProgramTests.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using DalbeTo.Patterns.WorkWithPlusSetup.Authorization;
using Jalnora.Common.Helpers.Protection;
using Xunit;

namespace WorkWithPlusSetup.Tests
{
    [Collection("Protection")]
    public class WWPAuthorizationHelperTests
    {
        /// <summary>
        /// Where the licensing stand-in (stubs/licensing/server.py) keeps the requests, as n.xml.
        /// </summary>
        const string REQUESTS = "/var/lib/licensing-stand-in/requests";

        /// <summary>
        /// The newest request the service kept names the product with this machine's site code,
        /// and the viewer was given the licence page with that request's number.
        /// </summary>
        internal static void AssertRequestedOnline(byte productId)
        {
            // Request files are named by number, so the newest is the largest; int.Parse throws on
            // any other name, and Max throws on an empty folder.
            int number = Directory.GetFiles(REQUESTS, "*.xml").Select(f => int.Parse(Path.GetFileNameWithoutExtension(f))).Max();
            XElement product = XDocument.Load(Path.Combine(REQUESTS, number + ".xml")).Descendants("Product").Single();
            Assert.Equal(productId.ToString(), (string)product.Element("ProductID"));
            Assert.Equal("16", (string)product.Element("VersionID"));
            Assert.Equal(AuthorizationHelper.GetSiteCode(productId, 16), (string)product.Element("SiteCode"));

            string expected = "https://licensing.example/managelicence.aspx?" + number;
            string log = Path.Combine(ProtectionCollection.RepoRoot, "stubs", "viewer.log");
            // Polls up to 100 times, 100 ms apart (about ten seconds), until the last line of the
            // viewer log is the expected page. It then asserts once more, so a timeout fails with
            // both values shown.
            for (int i = 0; i < 100 && !(File.Exists(log) && File.ReadLines(log).LastOrDefault() == expected); i++)
                Thread.Sleep(100);
            Assert.Equal(expected, File.ReadLines(log).LastOrDefault());
        }

        [Fact]
        public void PrepareForAuthorizationCopiesTheLibraryAndProtectIniOnlyWhenThere()
        {
            FieldInfo prepared = typeof(WWPAuthorizationHelper).GetField("m_prepared", BindingFlags.NonPublic | BindingFlags.Static);
            string ide = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string here = Path.GetDirectoryName(typeof(WWPAuthorizationHelper).Assembly.Location);
            Directory.CreateDirectory(ide);
            try
            {
                File.Copy(Path.Combine(ProtectionCollection.IdeFolder, "ProtAuth.dll"), Path.Combine(ide, "ProtAuth.dll"));
                // Unlinking the loaded library leaves the process's mapping as it is.
                File.Delete(Path.Combine(here, "ProtAuth.dll"));
                File.Delete(Path.Combine(here, "Protect.ini"));
                // With m_prepared cleared, the next call prepares again: the library is copied
                // back from the IDE folder, and since the IDE folder has no Protect.ini, none
                // appears here.
                prepared.SetValue(null, false);
                WWPAuthorizationHelper.PrepareForAuthorization(ide);
                Assert.Equal(File.ReadAllBytes(Path.Combine(ide, "ProtAuth.dll")), File.ReadAllBytes(Path.Combine(here, "ProtAuth.dll")));
                Assert.False(File.Exists(Path.Combine(here, "Protect.ini")));

                File.WriteAllText(Path.Combine(ide, "Protect.ini"), "[Config]\nType=1\nServer=ideserver\n");
                // m_prepared is now set, so this call does nothing and the new Protect.ini is not
                // copied.
                WWPAuthorizationHelper.PrepareForAuthorization(ide);
                Assert.False(File.Exists(Path.Combine(here, "Protect.ini")));

                prepared.SetValue(null, false);
                WWPAuthorizationHelper.PrepareForAuthorization(ide);
                ConfigType type;
                string server;
                AuthorizationHelper.GetConfig(out type, out server);
                // After another reset, the configuration read back names the server from the IDE
                // folder's Protect.ini.
                Assert.Equal("ideserver", server);
            }
            finally
            {
                // Removing Protect.ini keeps its server out of later tests in the collection.
                File.Delete(Path.Combine(here, "Protect.ini"));
                Directory.Delete(ide, true);
            }
        }

        [Fact]
        public void AuthorizeOnLineSendsTheProductAndOpensTheLicencePage()
        {
            // The trial product must start unauthorized, so the request and page checked next come
            // from this call.
            Assert.False(WWPAuthorizationHelper.IsAuthorized(WWPAuthorizationHelper.PRODUCTID_FOR_NM_TRIAL));
            WWPAuthorizationHelper.AuthorizeOnLine(WWPAuthorizationHelper.PRODUCTID_FOR_NM_TRIAL);
            AssertRequestedOnline(WWPAuthorizationHelper.PRODUCTID_FOR_NM_TRIAL);
        }
    }
}
