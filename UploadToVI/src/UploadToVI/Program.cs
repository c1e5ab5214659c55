/*
 * Entry point: runs UploadBatCode once on a metrics log, then disposes the log.
 */
using UploadToVI.MetricsPhilatelist;

namespace UploadToVI
{
    public class Program
    {
        public static void Main()
        {
            using (MetricsLog metricsLog = new MetricsLog())
            {
                metricsLog.UploadBatCode();
            }
        }
    }
}
