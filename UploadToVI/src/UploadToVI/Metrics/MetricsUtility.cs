/*
 * Supplies an en-US culture, an always-true EULA flag and a zero-padded year/month/day date
 * formatter.
 */
using System;
using System.Globalization;

namespace UploadToVI.Metrics
{
    public class MetricsUtility
    {
        public static CultureInfo USCulture = new CultureInfo("en-US");

        public static bool EULAAccepted
        {
            get { return true; }
        }

        public static string FormatDate(DateTime inputDate)
        {
            // Month 3 and day 5 print as 03 and 05.
            return String.Format(USCulture, "{0}/{1:D2}/{2:D2}", inputDate.Year, inputDate.Month, inputDate.Day);
        }

    }
}
