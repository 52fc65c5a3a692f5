using System;
using System.IO;
using DalbeTo.Patterns.WorkWithPlusSetup.Authorization;
using Xunit;

namespace WorkWithPlusSetup.Tests
{
    /// <summary>
    /// The tests that load the protection stand-in. Mono keeps a native library once loaded and
    /// AuthorizationHelper.ForceLocal is shared, so they run one at a time. As the setup program
    /// does, the fixture copies ProtAuth.dll from the IDE folder (the stand-in's stubs/protect/bin);
    /// the help viewer is the browser stand-in, stubs/viewer.
    /// </summary>
    [CollectionDefinition("Protection")]
    public class ProtectionCollection : ICollectionFixture<ProtectionCollection.Fixture>
    {
        public static readonly string RepoRoot = FindRepoRoot();

        public static readonly string IdeFolder = Path.Combine(RepoRoot, "stubs", "protect", "bin");

        static string FindRepoRoot()
        {
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs")))
                dir = dir.Parent;
            return dir.FullName;
        }

        public class Fixture
        {
            public Fixture()
            {
                WWPAuthorizationHelper.PrepareForAuthorization(IdeFolder);
                Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", Path.Combine(RepoRoot, "stubs", "viewer"));
            }
        }
    }
}
