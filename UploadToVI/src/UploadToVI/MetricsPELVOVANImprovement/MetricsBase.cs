/*
 * Reads and writes string values in a machine-wide registry area. Reads check an alternate key
 * before the main one, while writes go only to the main key. MetricsGUID builds on these to keep a
 * persistent identifier: it is read from the registry, or generated and saved on first use, and
 * then cached in a static field.
 */
using Microsoft.Win32;
using System;

namespace UploadToVI.MetricsPELVOVANImprovement
{
    public class MetricsBase
    {
        public const string RegistryMetricsKey = @"SOFTWARE\Sony Corporation\Metrics";
        public const string RegistryAlternateMetricsKey = @"SOFTWARE\Sony\Metrics";
        private static string _MetricsGUID;

        public static string MetricsGUID
        {
            get
            {
                // A null or whitespace value, including one assigned through the setter, triggers
                // a fresh registry lookup on the next read.
                if (string.IsNullOrWhiteSpace(_MetricsGUID))
                {
                    _MetricsGUID = GetMetricsGUID();
                }
                return _MetricsGUID;
            }
            set
            {
                _MetricsGUID = value;
            }
        }

        private static string GetMetricsGUID()
        {
            string sMetricsGUID;
            var res = ReadMetricsRegistry("GUID", out sMetricsGUID);
            if (!res)
            {
                // If saving fails, the new GUID is still returned and cached for this process, but
                // a later process will find nothing stored and generate a different one.
                sMetricsGUID = Guid.NewGuid().ToString().ToUpperInvariant();
                SaveMetricsRegistry("GUID", sMetricsGUID);
            }
            return sMetricsGUID;
        }

        public static bool ReadMetricsRegistry(string keyName, out string keyValue)
        {
            // A non-blank value under the alternate key hides the main key's value; when both
            // reads fail, keyValue may be empty or null.
            bool resKey = ReadHKLMRegistry(RegistryAlternateMetricsKey, keyName, out keyValue);
            if (!resKey)
            {
                resKey = ReadHKLMRegistry(RegistryMetricsKey, keyName, out keyValue);
            }
            return resKey;
        }

        private static bool ReadHKLMRegistry(string path, string keyName, out string keyValue)
        {
            keyValue = string.Empty;
            try
            {
                // Opened read-only; a missing key leaves keyValue empty. A non-string value
                // becomes null through the as cast and counts as missing, and any exception, such
                // as denied access, also ends in false.
                RegistryKey basekey = Registry.LocalMachine.OpenSubKey(path);

                if (basekey != null)
                {
                    keyValue = basekey.GetValue(keyName) as string;
                    basekey.Close();
                }
            }
            catch (Exception)
            {
            }

            return !string.IsNullOrWhiteSpace(keyValue);
        }

        public static bool SaveMetricsRegistry(string keyName, string value)
        {
            bool bRet = false;
            try
            {
                // Save the Metrics registry key under Sony keyrange
                RegistryKey basekey = Registry.LocalMachine.CreateSubKey(RegistryMetricsKey);
                if (null != basekey)
                {
                    basekey.SetValue(keyName, value, RegistryValueKind.String);
                    basekey.Close();
                    bRet = true;
                }
            }
            catch (Exception)
            {
                // just swallow the exception
            }
            return bRet;
        }
    }
}
