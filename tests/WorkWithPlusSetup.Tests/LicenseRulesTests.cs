/*
 * Pins down the rules the helper applies to lists of licences and to the product XML it writes.
 * The renewal tests build entries for product 135 with the License factory. They check which
 * entries GetLicensesToRenew and GetRenewableLicenses keep, judged by version, error code,
 * Renewable flag, day limit and start date. The XML tests write one product through GetXmlData and
 * AddProductToXml, parse it back, and check the element names, their order and their text.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Jalnora.Common.Helpers.Protection;
using Xunit;

namespace WorkWithPlusSetup.Tests
{
    public class LicenseRulesTests
    {
        /// <summary>
        /// Every entry has one copy and starts on 1 January of startYear, so the start dates
        /// compare by year alone.
        /// </summary>
        static LicenseInfo License(byte versionId, int errorCode, KeyFlags flags, bool limitedByDays, int startYear)
        {
            return new LicenseInfo
            {
                ProductId = 135,
                VersionId = versionId,
                ErrorCode = errorCode,
                Copies = 1,
                Flags = flags,
                IsLimitedByDays = limitedByDays,
                StartDate = new DateTime(startYear, 1, 1)
            };
        }

        [Fact]
        public void LegacyVersionsAreSkippedByBothSelections()
        {
            LicenseInfo legacy = License(22, AuthorizationHelper.ErrorCode.E_TIME_RUNOUT, KeyFlags.Renewable, true, 2020);
            LicenseInfo current = License(23, AuthorizationHelper.ErrorCode.E_TIME_RUNOUT, KeyFlags.Renewable, true, 2020);

            // Both calls leave out the entry with version 22 and keep version 23, which is
            // otherwise identical.
            Assert.Equal(new[] { current }, AuthorizationHelper.GetLicensesToRenew(new[] { legacy, current }));
            Assert.Equal(new[] { current }, AuthorizationHelper.GetRenewableLicenses(new[] { legacy, current }));
        }

        [Fact]
        public void LaterStartOrNoDayLimitReplacesADayLimitedEntry()
        {
            LicenseInfo older = License(30, AuthorizationHelper.ErrorCode.OK, KeyFlags.Renewable, true, 2020);
            LicenseInfo newer = License(30, AuthorizationHelper.ErrorCode.E_TIME_RUNOUT, KeyFlags.Renewable, true, 2021);
            LicenseInfo unlimited = License(30, AuthorizationHelper.ErrorCode.E_TIME_RUNOUT, KeyFlags.Renewable, false, 2019);

            // The expired one is the later, whichever comes first; the OK one is not to renew.
            Assert.Equal(new[] { newer }, AuthorizationHelper.GetLicensesToRenew(new[] { older, newer }));
            // Of two day-limited entries for version 30, the one starting in 2021 is kept, so the
            // result is the same in either order.
            Assert.Equal(new[] { newer }, AuthorizationHelper.GetLicensesToRenew(new[] { newer, older }));
            Assert.Equal(new[] { newer }, AuthorizationHelper.GetRenewableLicenses(new[] { older, newer }));

            // No day limit wins over a day limit, and once kept it is never replaced.
            Assert.Equal(new[] { unlimited }, AuthorizationHelper.GetRenewableLicenses(new[] { newer, unlimited }));
            // The 2019 entry with no day limit still beats the 2021 day-limited one, in either
            // order.
            Assert.Equal(new[] { unlimited }, AuthorizationHelper.GetRenewableLicenses(new[] { unlimited, newer }));
        }

        [Fact]
        public void OnlyRenewableComeBackAndOnlyExpiredOnesToRenew()
        {
            LicenseInfo ok = License(30, AuthorizationHelper.ErrorCode.OK, KeyFlags.Renewable, true, 2020);
            LicenseInfo notRenewable = License(31, AuthorizationHelper.ErrorCode.E_TIME_RUNOUT, KeyFlags.Nominal, true, 2020);
            LicenseInfo notFound = License(32, AuthorizationHelper.ErrorCode.E_NO_LICENSE_FOUND, KeyFlags.Renewable, true, 2020);
            LicenseInfo expired = License(33, AuthorizationHelper.ErrorCode.E_TIME_RUNOUT, KeyFlags.Renewable | KeyFlags.Nominal, true, 2020);
            LicenseInfo[] all = { ok, notRenewable, notFound, expired };

            // An entry is renewed only with both the Renewable flag and E_TIME_RUNOUT. So the OK
            // entry, the Nominal-only entry and the not-found entry are dropped, and having
            // Nominal alongside Renewable does not matter.
            Assert.Equal(new[] { expired }, AuthorizationHelper.GetLicensesToRenew(all));
            // Every entry with the Renewable flag is kept, whatever its error code, in input
            // order; only the Nominal-only entry goes.
            Assert.Equal(new[] { ok, notFound, expired }, AuthorizationHelper.GetRenewableLicenses(all));
        }

        /// <summary>
        /// Writes one product under the given root name through a callback and checks the UTF-8
        /// declaration and the version 4.0 attribute on the root. It returns the only Product
        /// element under Products, and Single fails the test if there is not exactly one.
        /// </summary>
        static XElement ProductXml(LicenseInfo licInfo, AddProduct flags)
        {
            string xml = AuthorizationHelper.GetXmlData("GXAuthorize", null, xw => AuthorizationHelper.AddProductToXml(xw, licInfo, flags));
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?>", xml);
            XElement root = XDocument.Parse(xml).Root;
            Assert.Equal("GXAuthorize", root.Name.LocalName);
            Assert.Equal("4.0", (string)root.Attribute("version"));
            return root.Element("Products").Elements("Product").Single();
        }

        [Fact]
        public void AuthorizedProductCarriesItsLicenceInInvariantDates()
        {
            LicenseInfo licInfo = new LicenseInfo
            {
                ProductId = 135, VersionId = 16, Copies = 2, Flags = KeyFlags.Nominal,
                ValidDays = 30, ValidRuns = 65535, StartDate = new DateTime(2024, 3, 5)
            };
            licInfo.Keys.Add("KEY-1");

            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // A German culture writes dates with dots, so getting 2024/03/05 shows the date is
            // written independently of the current culture; the old culture is restored in
            // finally.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            XElement product;
            try
            {
                product = ProductXml(licInfo, AddProduct.None);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }

            // For an authorized product every licence field is written, in this order, with the
            // keys as License children of Licenses.
            Assert.Equal(new[] { "ProductID", "VersionID", "IsAuthorized", "StartDate", "Copies", "Type", "Days", "Runs", "Licenses" },
                product.Elements().Select(e => e.Name.LocalName));
            Assert.Equal("135", (string)product.Element("ProductID"));
            Assert.Equal("Yes", (string)product.Element("IsAuthorized"));
            Assert.Equal("2024/03/05", (string)product.Element("StartDate"));
            Assert.Equal("Nominal", (string)product.Element("Type"));
            Assert.Equal("KEY-1", (string)product.Element("Licenses").Element("License"));

            licInfo.Flags = KeyFlags.Renewable;
            // A Renewable licence is written with the type Concurrent.
            Assert.Equal("Concurrent", (string)ProductXml(licInfo, AddProduct.None).Element("Type"));
        }

        [Fact]
        public void UnauthorizedProductCarriesOnlyItsCodeAndUpgradeCodeWins()
        {
            LicenseInfo licInfo = new LicenseInfo
            {
                ProductId = 137, VersionId = 16, ErrorCode = AuthorizationHelper.ErrorCode.E_NO_LICENSE_FOUND,
                UninstallCode = "UNINSTALL", UpgradeCode = "UPGRADE"
            };

            XElement product = ProductXml(licInfo, AddProduct.Uninstall);
            // An entry with an error writes only its ids, the value No, and the uninstall code
            // asked for with AddProduct.Uninstall.
            Assert.Equal(new[] { "ProductID", "VersionID", "IsAuthorized", "UninstallCode" }, product.Elements().Select(e => e.Name.LocalName));
            Assert.Equal("No", (string)product.Element("IsAuthorized"));
            Assert.Equal("UNINSTALL", (string)product.Element("UninstallCode"));

            // When UpgradeCode is added as well, the upgrade code goes into the UninstallCode
            // element in place of the uninstall code.
            Assert.Equal("UPGRADE", (string)ProductXml(licInfo, AddProduct.Uninstall | AddProduct.UpgradeCode).Element("UninstallCode"));

            // An OK entry without copies is not authorized either.
            licInfo.ErrorCode = AuthorizationHelper.ErrorCode.OK;
            Assert.Equal("No", (string)ProductXml(licInfo, AddProduct.None).Element("IsAuthorized"));
        }
    }
}
