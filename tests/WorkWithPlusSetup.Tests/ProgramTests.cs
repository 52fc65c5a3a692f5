/*
 * Runs the setup program's Main in-process and checks its exit codes. It expects 1 when the
 * product is not authorized and has been requested online, 2 with the usage text for a wrong
 * command line, and 3 when a step such as preparing the library fails.
 */
using System.IO;
using System.Reflection;
using DalbeTo.Patterns.WorkWithPlusSetup;
using DalbeTo.Patterns.WorkWithPlusSetup.Authorization;
using Xunit;

namespace WorkWithPlusSetup.Tests
{
    [Collection("Protection")]
    public class ProgramTests
    {
        /// <summary>
        /// Swaps standard error for a StringWriter and restores it in finally, handing back what
        /// was written even if Main throws.
        /// </summary>
        static int Run(out string error, params string[] args)
        {
            TextWriter saved = System.Console.Error;
            StringWriter err = new StringWriter();
            System.Console.SetError(err);
            try
            {
                return Program.Main(args);
            }
            finally
            {
                System.Console.SetError(saved);
                error = err.ToString();
            }
        }

        [Fact]
        public void UnauthorizedProductIsRequestedOnlineAndExits1()
        {
            string error;
            Assert.Equal(1, Run(out error, ProtectionCollection.IdeFolder, "138"));
            WWPAuthorizationHelperTests.AssertRequestedOnline(138);
        }

        [Fact]
        public void WrongCommandLinePrintsTheUsageAndExits2()
        {
            string error;
            Assert.Equal(2, Run(out error));
            Assert.StartsWith("usage: WorkWithPlusSetup.exe <IDE folder>", error);
            Assert.Equal(2, Run(out error, "ide", "136"));
            Assert.StartsWith("usage:", error);
        }

        [Fact]
        public void AFailedStepExits3AndNotAsRequestedOnline()
        {
            FieldInfo prepared = typeof(WWPAuthorizationHelper).GetField("m_prepared", BindingFlags.NonPublic | BindingFlags.Static);
            // Clearing the private m_prepared flag makes preparation run again against a folder
            // that does not exist. Setting it back in finally lets later tests skip preparation.
            prepared.SetValue(null, false);
            try
            {
                string error;
                Assert.Equal(3, Run(out error, Path.Combine(ProtectionCollection.IdeFolder, "missing"), "137"));
                Assert.Contains("ProtAuth.dll", error);
            }
            finally
            {
                prepared.SetValue(null, true);
            }
        }
    }
}
