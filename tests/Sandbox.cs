using System;
using System.IO;
using Xunit;

// The programs work in the process's working directory and static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Temporary folders, the registry store and the aggregator's journal for the tests.
    /// </summary>
    internal static class Sandbox
    {
        public static readonly string Output = AppDomain.CurrentDomain.BaseDirectory;

        static Sandbox()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", NewFolder());
        }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "uploadtovi-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Works in the output folder, which holds the aggregator and schtasks.exe, with a new journal.
        /// </summary>
        public static string NewJournal()
        {
            Directory.SetCurrentDirectory(Output);
            string journal = Path.Combine(NewFolder(), "viaggregator.log");
            Environment.SetEnvironmentVariable("VIAGGREGATOR_LOG", journal);
            return journal;
        }

        public static string[] Lines(string journal)
        {
            return File.Exists(journal) ? File.ReadAllLines(journal) : new string[0];
        }
    }
}
