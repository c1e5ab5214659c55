/*
 * Tests the metrics side of UploadToVI: a full run of UploadToVI.exe as a separate mono process,
 * what both MetricsLog classes submit, and the GUID, version, model and date helpers. Each test
 * reads the journal from Sandbox.NewJournal to see which wrapper calls were made and with what
 * keys. Registry data lives in the folder named by MONO_REGISTRY_PATH. The Windows-style
 * VersionFile path is not rooted on Unix, so it is a single file in the output folder that
 * NewJournal makes the working directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using UploadToVI.Metrics;
using UploadToVI.MetricsPELVOVANImprovement;
using UploadToVI.MetricsPhilatelist;
using Xunit;

namespace Tests
{
    public class UploadToVITests
    {
        private const string VersionFile = @"C:\Program Files\Sony\PELVOVAN Care\Version.txt";

        private static string Time(long ticks)
        {
            // new DateTime(ticks) is treated as local time, so in a UTC+1 zone 10:00 becomes
            // 09:00:00.000Z, the journal's time format.
            return new DateTime(ticks).ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
        }

        /// <summary>
        /// A separate process starts with fresh static state and gets its own journal and registry
        /// folder. The run must exit with 0, and the caller gets stderr, which it expects to be
        /// empty.
        /// </summary>
        private static string RunUploadToVI(string journal, string registry)
        {
            var start = new ProcessStartInfo("mono", "UploadToVI.exe")
            {
                WorkingDirectory = Sandbox.Output,
                UseShellExecute = false,
                RedirectStandardError = true,
            };
            start.EnvironmentVariables["VIAGGREGATOR_LOG"] = journal;
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
            using (Process process = Process.Start(start))
            {
                // Reading stderr to the end before WaitForExit keeps a full pipe from blocking the
                // child.
                string errors = process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                return errors;
            }
        }

        [Fact]
        public void UploadToVILogsTheStartupEntriesAndKeepsItsGuid()
        {
            string journal = Sandbox.NewJournal();
            string registry = Sandbox.NewFolder();
            // The trailing newline must not reach the key; the expected Version key holds only the
            // first two parts, 2.1 of 2.1.0.5.
            File.WriteAllText(VersionFile, "2.1.0.5\n");
            try
            {
                // Both runs share one registry folder, so the second run must reuse the GUID the
                // first one stored.
                Assert.Equal("", RunUploadToVI(journal, registry));
                Assert.Equal("", RunUploadToVI(journal, registry));
            }
            finally
            {
                File.Delete(VersionFile);
            }

            string[] lines = Sandbox.Lines(journal);
            string[] names = lines.Select(l => l.Split(' ')[0]).ToArray();
            // Each run is Initialize, nine SubmitEventMAIAsync, TriggerUpload and Finalize, 12
            // lines, so the second run starts at index 12.
            string[] run = new[] { "Initialize" }.Concat(Enumerable.Repeat("SubmitEventMAIAsync", 9)).Concat(new[] { "TriggerUpload", "Finalize" }).ToArray();
            Assert.Equal(run.Concat(run), names);
            // Entries 1 to 9 are the nine events, and the key after Information names each item.
            string[] functions = lines.Skip(1).Take(9).Select(l => Regex.Match(l, @"keys=\[Information\|(\w+)").Groups[1].Value).ToArray();
            Assert.Equal(new[] { "Version", "UTCOffset", "Timezone", "Region", "GUID", "Model", "Lang", "OS", "OSVersion" }, functions);
            Assert.Contains("keys=[Information|Version|2.1]", lines[1]);
            // Substring(12) skips the 12 characters of PRETTY_NAME=, matching the caption the
            // Management stub reads.
            string os = File.ReadAllLines("/etc/os-release").First(l => l.StartsWith("PRETTY_NAME=")).Substring(12).Trim('"');
            // Index 8 is the OS event: Version is 1, then UTCOffset, Timezone, Region, GUID,
            // Model, Lang and OS.
            Assert.Contains("keys=[Information|OS|" + os + "]", lines[8]);
            // The startup Finalize carries no application id and a 2000 timeout.
            Assert.Equal("Finalize app=(null) timeout=2000", lines[11]);
            string guid = Regex.Match(lines[5], @"GUID\|([^\]]+)").Groups[1].Value;
            // The GUID must be a valid GUID in upper-case canonical form.
            Assert.Equal(Guid.Parse(guid).ToString().ToUpperInvariant(), guid);
            // Index 17 is the second run's GUID event, which must match the first run's.
            Assert.Equal(lines[5], lines[12 + 5]);
        }

        [Fact]
        public void LogItemSubmitsStatsWithTheirKeysAndEventsWithTheWholeKeyList()
        {
            string journal = Sandbox.NewJournal();
            long start = new DateTime(2026, 3, 7, 10, 0, 0).Ticks;
            using (var log = new UploadToVI.MetricsPhilatelist.MetricsLog())
            {
                // Expected: the blank Function and the empty extension key are dropped, and Sum,
                // enum value 1, is sent as aggregation=0, so the journal value is the enum value
                // minus one.
                log.LogItem(new BaseMetricEntry { ApplicationID = "App", Area = "Area", Function = " ", Action = "Act", Result = "Ok", ExtensionKeys = { "ext1", "", "ext2" }, AggregationType = AggregationType.Sum, StartTicks = start, EndTicks = start + TimeSpan.TicksPerSecond, Value = 5 });
                // Max with no EndTicks or Value is expected as aggregation=1, end equal to begin
                // and value=0.
                log.LogItem(new BaseMetricEntry { ApplicationID = "App", Area = "Area", AggregationType = AggregationType.Max, StartTicks = start });
                log.LogItem(new BaseMetricEntry { ApplicationID = "App", Area = "Area", AggregationType = AggregationType.Min, StartTicks = start, Value = -1 });
                // An entry with AggregationType None is an event; the exception's ToString, here
                // System.InvalidOperationException: boom, becomes a key after Function.
                log.LogItem(new BaseMetricEntry { ApplicationID = "App", Area = "Area", Function = "Func", Exception = new InvalidOperationException("boom"), ExtensionKeys = { "ext" } });
            }

            string[] lines = Sandbox.Lines(journal);
            string begin = Time(start);
            Assert.Contains("SubmitStatAsync app=App keys=[Area|Act|Ok|ext1|ext2] aggregation=0 resolution=0 begin=" + begin + " end=" + Time(start + TimeSpan.TicksPerSecond) + " value=5", lines);
            Assert.Contains("SubmitStatAsync app=App keys=[Area] aggregation=1 resolution=0 begin=" + begin + " end=" + begin + " value=0", lines);
            Assert.Contains("SubmitStatAsync app=App keys=[Area] aggregation=2 resolution=0 begin=" + begin + " end=" + begin + " value=-1", lines);
            Assert.Contains("SubmitEventMAIAsync app=App keys=[Area|Func|System.InvalidOperationException: boom|ext] resolution=0", lines);
        }

        [Fact]
        public void LogVCRSendsOnlyAnEventsFirstExtensionKey()
        {
            string journal = Sandbox.NewJournal();
            using (var log = new UploadToVI.MetricsPhilatelist.MetricsLog())
            {
                // An event is expected to send only its first extension key, here first, as its
                // whole key list.
                log.LogVCR(new BaseMetricEntry { ApplicationID = "Vcr", Area = "Area", ExtensionKeys = { "first", "second" } });
                // An event with no extension keys is expected to send nothing, which is why only
                // two Vcr lines appear.
                log.LogVCR(new BaseMetricEntry { ApplicationID = "Vcr", Area = "Nothing" });
                // A stat still sends Area as its key, with Sum as aggregation=0 and value=3.
                log.LogVCR(new BaseMetricEntry { ApplicationID = "Vcr", Area = "Area", AggregationType = AggregationType.Sum, StartTicks = 1, Value = 3 });
            }

            string[] lines = Sandbox.Lines(journal).Where(l => l.Contains("app=Vcr")).ToArray();
            Assert.Equal(2, lines.Length);
            Assert.Equal("SubmitEventAsync app=Vcr keys=[first]", lines[0]);
            Assert.StartsWith("SubmitStatAsync app=Vcr keys=[Area] aggregation=0 resolution=0 ", lines[1]);
            Assert.EndsWith(" value=3", lines[1]);
        }

        [Fact]
        public void DisposeFinalizesOnce()
        {
            string journal = Sandbox.NewJournal();
            var log = new UploadToVI.MetricsPhilatelist.MetricsLog();
            log.LogItem(new BaseMetricEntry { ApplicationID = "App", Area = "Once" });
            log.Dispose();
            // The second Dispose must not reach the aggregator again.
            log.Dispose();
            Assert.Single(Sandbox.Lines(journal), l => l.StartsWith("Finalize "));

            journal = Sandbox.NewJournal();
            // The Improvement MetricsLog writes to the same journal and must also finalize only
            // once.
            var improvement = new UploadToVI.MetricsPELVOVANImprovement.MetricsLog();
            improvement.LogItem(new BaseMetricEntry { ApplicationID = "App", Area = "Improvement" });
            improvement.Dispose();
            improvement.Dispose();
            string[] lines = Sandbox.Lines(journal);
            Assert.Equal(new[] { "Initialize", "SubmitEventMAIAsync", "Finalize" }, lines.Select(l => l.Split(' ')[0]));
            Assert.Contains("keys=[Improvement]", lines[1]);
        }

        [Fact]
        public void MetricsGuidPrefersTheAlternateKeyThenTheMainKeyElseSavesANewOne()
        {
            Sandbox.NewJournal();
            // Both keys are deleted first, without throwing if absent, so a new GUID must be
            // created.
            Registry.LocalMachine.DeleteSubKeyTree(MetricsBase.RegistryMetricsKey, false);
            Registry.LocalMachine.DeleteSubKeyTree(MetricsBase.RegistryAlternateMetricsKey, false);

            // The test assigns null before each read so that the next read looks the GUID up
            // again.
            MetricsBase.MetricsGUID = null;
            string created = MetricsBase.MetricsGUID;
            Assert.Equal(created.ToUpperInvariant(), Guid.Parse(created).ToString().ToUpperInvariant());
            MetricsBase.MetricsGUID = null;
            // The same value after clearing shows the new GUID was saved in the main key.
            Assert.Equal(created, MetricsBase.MetricsGUID);

            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(MetricsBase.RegistryAlternateMetricsKey))
            {
                key.SetValue("GUID", "ALTERNATE");
            }
            MetricsBase.MetricsGUID = null;
            // With both keys present, the alternate key's value wins.
            Assert.Equal("ALTERNATE", MetricsBase.MetricsGUID);

            Registry.LocalMachine.DeleteSubKeyTree(MetricsBase.RegistryAlternateMetricsKey);
            // A blank value is treated like null: the next read falls back to the main key's saved
            // GUID.
            MetricsBase.MetricsGUID = " ";
            Assert.Equal(created, MetricsBase.MetricsGUID);
        }

        [Fact]
        public void GetVersionFallsBackFromTheFileToTheRegistryToTheAssembly()
        {
            Sandbox.NewJournal();
            const string key = @"SOFTWARE\Sony Corporation\PELVOVAN Care";
            var log = new UploadToVI.MetricsPhilatelist.MetricsLog();
            using (RegistryKey version = Registry.LocalMachine.CreateSubKey(key))
            {
                version.SetValue("Version", "3.4.0.0");
            }
            File.WriteAllText(VersionFile, "2.1.0.5\nignored\n");
            try
            {
                // Only the file's first line is used, and the file wins over the registry's
                // 3.4.0.0.
                Assert.Equal("2.1.0.5", log.GetVersion());
                File.WriteAllText(VersionFile, "");
                // An empty file falls through to the registry value.
                Assert.Equal("3.4.0.0", log.GetVersion());
            }
            finally
            {
                File.Delete(VersionFile);
            }
            Registry.LocalMachine.DeleteSubKeyTree(key);
            // With no file and no key, the assembly's own version is returned.
            Assert.Equal(typeof(UploadToVI.MetricsPhilatelist.MetricsLog).Assembly.GetName().Version.ToString(), log.GetVersion());
        }

        [Fact]
        public void GetModelNameAnswersTheMachinesModel()
        {
            // Expected model, worked out the way the stub does: the first non-empty file of the
            // two.
            string model = new[] { "/sys/class/dmi/id/product_name", "/proc/device-tree/model" }
                .Where(File.Exists).Select(f => File.ReadAllText(f).Trim('\0', ' ', '\n')).FirstOrDefault(m => m.Length > 0);
            string name = string.Empty;

            // GetModelName must return true only when a model exists, and must leave the empty
            // string otherwise.
            Assert.Equal(model != null, new UploadToVI.MetricsPhilatelist.MetricsLog().GetModelName(ref name));
            Assert.Equal(model ?? string.Empty, name);
        }

        [Fact]
        public void FormatDatePadsMonthAndDay()
        {
            // Month 3 and day 7 are padded to 03 and 07, and the time of day is dropped.
            Assert.Equal("2026/03/07", MetricsUtility.FormatDate(new DateTime(2026, 3, 7, 23, 59, 0)));
        }
    }
}
