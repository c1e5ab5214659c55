/*
 * Tests PhilatelistWrapper against the aggregator in the output folder, which writes each call it
 * receives as a line in the journal that Sandbox.NewJournal names through VIAGGREGATOR_LOG.
 * Reading that journal shows which calls got through and with what arguments. The tests cover the
 * CollectData registry switch, counted Initialize and Finalize calls, and the rule that every call
 * before Initialize returns NotInitialized without reaching the aggregator.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using UploadToVI.MetricsPhilatelist;
using Xunit;

namespace Tests
{
    public class PhilatelistWrapperTests
    {
        /// <summary>
        /// Kept as int because every wrapper call returns int.
        /// </summary>
        private const int NotInitialized = (int)PhilatelistWrapper.ViReturn.NotInitialized;

        [Fact]
        public void IsEnabledOnlyForCollectDataOne()
        {
            const string key = @"SOFTWARE\Sony Corporation\PELVOVAN Improvement";
            // Called here for its switch to the output folder; the journal is not read in this
            // test.
            Sandbox.NewJournal();
            // false keeps DeleteSubKeyTree from throwing when the key is already absent, so the
            // test starts from no key.
            Registry.LocalMachine.DeleteSubKeyTree(key, false);
            Assert.False(PhilatelistWrapper.IsEnabled());

            using (RegistryKey control = Registry.LocalMachine.CreateSubKey(key))
            {
                Assert.False(PhilatelistWrapper.IsEnabled());
                // Only the exact string 1 enables collection; 0, a leading space and true all read
                // as disabled.
                foreach (string value in new[] { "0", " 1", "true" })
                {
                    control.SetValue("CollectData", value);
                    Assert.False(PhilatelistWrapper.IsEnabled());
                }
                control.SetValue("CollectData", "1");
                Assert.True(PhilatelistWrapper.IsEnabled());
            }
            Registry.LocalMachine.DeleteSubKeyTree(key);
        }

        [Fact]
        public void InitializeCountsReferencesAndFinalizeReachesTheDllAtTheLast()
        {
            string journal = Sandbox.NewJournal();

            // The first Initialize returns 0 and the second 1. The first Finalize returns 1, and
            // the journal still holds a single Initialize, so the second Initialize never reached
            // the aggregator.
            Assert.Equal(0, PhilatelistWrapper.Initialize("App"));
            Assert.Equal(1, PhilatelistWrapper.Initialize("App"));
            Assert.Equal(1, PhilatelistWrapper.Finalize("App", 100));
            Assert.Single(Sandbox.Lines(journal), "Initialize app=App");
            // Only the Finalize that drops the last reference is journaled; a further Finalize
            // returns NotInitialized.
            Assert.Equal(0, PhilatelistWrapper.Finalize("App", 100));
            Assert.Equal(NotInitialized, PhilatelistWrapper.Finalize("App", 100));
            Assert.Equal(new[] { "Initialize app=App", "Finalize app=App timeout=100" }, Sandbox.Lines(journal));

            // Initializing again releases the first load; its finalizer must not free the second.
            Assert.Equal(0, PhilatelistWrapper.Initialize("Again"));
            // Forces the released load's finalizer to run now, before FlushQueue relies on the
            // second load.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Assert.Equal(0, PhilatelistWrapper.FlushQueue());
            Assert.Equal(0, PhilatelistWrapper.Finalize("Again", 0));
            // Index 3 follows the App Initialize, the App Finalize and the Again Initialize, so a
            // FlushQueue line here means the second load still worked.
            Assert.Equal("FlushQueue", Sandbox.Lines(journal)[3]);
        }

        [Fact]
        public void EverySubmitReachesTheDllOnlyWhenInitialized()
        {
            string journal = Sandbox.NewJournal();
            string upload = Path.Combine(Sandbox.NewFolder(), "upload.zip");
            File.WriteAllText(upload, "12345");
            string[] keys = { "K1", "K2" };
            // The millisecond field 6 must appear as .006 in the journal's begin and end times.
            var time = new PhilatelistWrapper.SystemTime(new DateTime(2026, 1, 2, 3, 4, 5, 6, DateTimeKind.Utc));
            // Each call in the same order as the expected journal lines below, so one list serves
            // both the refused pass and the accepted pass.
            Func<int>[] submits =
            {
                () => PhilatelistWrapper.SubmitStat("A", 2, keys, 1, 60, time, time, 7),
                () => PhilatelistWrapper.SubmitStatAsync("A", 2, keys, 1, 60, time, time, 7),
                () => PhilatelistWrapper.SubmitEvent("A", 2, keys),
                () => PhilatelistWrapper.SubmitEventAsync("A", 2, keys),
                () => PhilatelistWrapper.SubmitEventMAI("A", 2, keys, 60),
                () => PhilatelistWrapper.SubmitEventMAIAsync("A", 2, keys, 60),
                () => PhilatelistWrapper.SubmitSetting("A", 2, keys, 7),
                () => PhilatelistWrapper.SubmitSettingAsync("A", 2, keys, 7),
                () => PhilatelistWrapper.SubmitSettingMAI("A", 2, keys, 7, 60),
                () => PhilatelistWrapper.SubmitSettingMAIAsync("A", 2, keys, 7, 60),
                () => PhilatelistWrapper.SubmitSettingDiscrete("A", 2, keys, "On", true),
                () => PhilatelistWrapper.SubmitSettingDiscreteAsync("A", 2, keys, "On", true),
                () => PhilatelistWrapper.SubmitSettingDiscreteMAI("A", 2, keys, null, false, 60),
                () => PhilatelistWrapper.SubmitSettingDiscreteMAIAsync("A", 2, keys, null, false, 60),
                () => PhilatelistWrapper.FlushQueue(),
                () => PhilatelistWrapper.PELVOVANCareIntelUpload("A", upload, "https://upload.test/", "Agent", "user", "secret"),
            };

            // Before Initialize every call must return NotInitialized and the journal must stay
            // empty.
            Assert.All(submits, submit => Assert.Equal(NotInitialized, submit()));
            Assert.Empty(Sandbox.Lines(journal));

            Assert.Equal(0, PhilatelistWrapper.Initialize("A"));
            try
            {
                Assert.All(submits, submit => Assert.Equal(0, submit()));
                // A missing file gives Fail, yet the journal still records the call, with size=-1
                // where the real file gave its 5 bytes.
                Assert.Equal((int)PhilatelistWrapper.ViReturn.Fail, PhilatelistWrapper.PELVOVANCareIntelUpload("A", "missing.zip", "https://upload.test/", "Agent", "user", "secret"));
            }
            finally
            {
                // Runs in finally so that a failed assertion still drops the reference and later
                // tests start uninitialized.
                PhilatelistWrapper.Finalize("A", 0);
            }

            string[] lines = Sandbox.Lines(journal);
            // In the expected lines keys are joined with |, true and false appear as 1 and 0, a
            // null setting appears as (null), and the last two upload arguments are not written.
            Assert.Equal(new[]
            {
                "Initialize app=A",
                "SubmitStat app=A keys=[K1|K2] aggregation=1 resolution=60 begin=2026-01-02T03:04:05.006Z end=2026-01-02T03:04:05.006Z value=7",
                "SubmitStatAsync app=A keys=[K1|K2] aggregation=1 resolution=60 begin=2026-01-02T03:04:05.006Z end=2026-01-02T03:04:05.006Z value=7",
                "SubmitEvent app=A keys=[K1|K2]",
                "SubmitEventAsync app=A keys=[K1|K2]",
                "SubmitEventMAI app=A keys=[K1|K2] resolution=60",
                "SubmitEventMAIAsync app=A keys=[K1|K2] resolution=60",
                "SubmitSetting app=A keys=[K1|K2] value=7",
                "SubmitSettingAsync app=A keys=[K1|K2] value=7",
                "SubmitSettingMAI app=A keys=[K1|K2] value=7 resolution=60",
                "SubmitSettingMAIAsync app=A keys=[K1|K2] value=7 resolution=60",
                "SubmitSettingDiscrete app=A keys=[K1|K2] setting=On on=1",
                "SubmitSettingDiscreteAsync app=A keys=[K1|K2] setting=On on=1",
                "SubmitSettingDiscreteMAI app=A keys=[K1|K2] setting=(null) on=0 resolution=60",
                "SubmitSettingDiscreteMAIAsync app=A keys=[K1|K2] setting=(null) on=0 resolution=60",
                "FlushQueue",
                "PELVOVANCareIntelUpload app=A path=" + upload + " size=5 uri=https://upload.test/ userAgent=Agent",
                "PELVOVANCareIntelUpload app=A path=missing.zip size=-1 uri=https://upload.test/ userAgent=Agent",
                "Finalize app=A timeout=0",
            }, lines);
        }
    }
}
