/*
 * Runs CreateVCMMessageFlag's Main against a fake account list and checks which per-user flag
 * files it leaves. The constructor writes six passwd-style accounts, names that file through
 * NETAPI32_PASSWD and makes a new temporary folder the working directory. The tests expect flags
 * only for the two ordinary accounts, and none for Administrator, daemon or nobody.
 */
using System;
using System.IO;
using Xunit;

namespace Tests
{
    public class CreateVCMMessageFlagTests : IDisposable
    {
        private const string Flags = @"C:\Users\{0}\AppData\Local\Packages\BD9B8345.PELVOVANCare_05bme2bjq6sag\LocalState\troubleshooting";
        /// <summary>
        /// Saved so Dispose can restore it; xUnit disposes each test's instance, so later tests see
        /// the original working directory.
        /// </summary>
        private readonly string previous = Directory.GetCurrentDirectory();

        public CreateVCMMessageFlagTests()
        {
            string folder = Sandbox.NewFolder();
            string passwd = Path.Combine(folder, "passwd");
            File.WriteAllLines(passwd, new[]
            {
                "root:x:0:0:root:/root:/bin/bash",
                "daemon:x:1:1:daemon:/usr/sbin:/usr/sbin/nologin",
                "alice:x:1000:1000::/home/alice:/bin/bash",
                "bob:x:1001:1001::/home/bob:/bin/bash",
                "Administrator:x:1002:1002::/home/Administrator:/bin/bash",
                "nobody:x:65534:65534:nobody:/nonexistent:/usr/sbin/nologin",
            });
            Environment.SetEnvironmentVariable("NETAPI32_PASSWD", passwd);
            // On Unix a path starting with C:\ is not rooted and its backslashes are plain
            // characters, so every flag path below becomes one file in this folder.
            Directory.SetCurrentDirectory(folder);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(previous);
        }

        private static string Flag(string user, string file)
        {
            // For user bob and file Battery.txt this gives the troubleshooting path under bob's
            // folder followed by \Battery.txt.
            return string.Format(Flags, user) + "\\" + file;
        }

        [Fact]
        public void BatteryArgumentsLeaveTheLastFlagForEveryNormalUserButAdministrator()
        {
            // Both battery arguments are passed, and the assertions expect the later one,
            // badbattery, to leave NG in each flag.
            CreateVCMMessageFlag.Program.Main(new[] { "goodbattery", "badbattery" });

            Assert.Equal("NG", File.ReadAllText(Flag("alice", "Battery.txt")).Trim());
            Assert.Equal("NG", File.ReadAllText(Flag("bob", "Battery.txt")).Trim());
            Assert.False(File.Exists(Flag("Administrator", "Battery.txt")));
            Assert.False(File.Exists(Flag("daemon", "Battery.txt")));
            Assert.False(File.Exists(Flag("nobody", "Battery.txt")));
        }

        [Fact]
        public void UpgradeSuccessCopiesTheVersionFileWithoutReplacingOne()
        {
            // No source Version.txt exists yet, so the first run is expected to create no copy.
            CreateVCMMessageFlag.Program.Main(new[] { "upgradesuccess" });
            Assert.False(File.Exists(Flag("alice", "Version.txt")));

            // bob already holds 1.0, so after the second run he keeps it while the other ordinary
            // account gets the source's 2.0.
            File.WriteAllText(Flag("bob", "Version.txt"), "1.0");
            File.WriteAllText(@"C:\ProgramData\Sony Corporation\PELVOVAN Care\Version.txt", "2.0");
            CreateVCMMessageFlag.Program.Main(new[] { "upgradesuccess" });

            Assert.Equal("2.0", File.ReadAllText(Flag("alice", "Version.txt")));
            Assert.Equal("1.0", File.ReadAllText(Flag("bob", "Version.txt")));
            Assert.False(File.Exists(Flag("Administrator", "Version.txt")));
        }
    }
}
