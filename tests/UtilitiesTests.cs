/*
 * Checks that deleting the scheduled task removes only the UploadToVI task file, keeps a sibling
 * task, and that calling it again still succeeds.
 */
using System.IO;
using Utilities;
using Xunit;

namespace Tests
{
    public class UtilitiesTests
    {
        private static readonly string Store = Path.Combine(Sandbox.Output, "C:/Windows/System32/Tasks/Sony Corporation/PELVOVAN Care");

        [Fact]
        public void DeleteTaskschedulerRemovesTheUploadToVITaskAlone()
        {
            Sandbox.NewJournal();
            Directory.CreateDirectory(Store);
            File.WriteAllText(Path.Combine(Store, "UploadToVI"), "<Task/>");
            // The sibling file shows that the deletion targets one named task rather than clearing
            // the folder.
            File.WriteAllText(Path.Combine(Store, "Other"), "<Task/>");

            TaskschedulerUtilities.DeleteTaskscheduler();

            Assert.False(File.Exists(Path.Combine(Store, "UploadToVI")));
            Assert.True(File.Exists(Path.Combine(Store, "Other")));

            // The second run, with the task already gone, must not throw and must still keep the
            // sibling.
            TaskschedulerUtilities.DeleteTaskscheduler();
            Assert.True(File.Exists(Path.Combine(Store, "Other")));
        }
    }
}
