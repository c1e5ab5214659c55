/*
 * Sends metric entries to PhilatelistWrapper, as events when an entry has no aggregation and as
 * statistics otherwise, with keys built from the entry's fields. Both logging paths first run
 * InitializeLogging, which on its first call in the process logs a set of system-information
 * entries (version, UTC offset, time zone, region, GUID, model, language, OS caption and OS
 * version) and then initializes the wrapper once. The application id, both initialization flags
 * and the WMI result collection are static, so every instance shares one session. The application
 * id comes from the first logged entry and must be set before initialization, and Dispose
 * finalizes the shared session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UploadToVI.Metrics;
using System.Reflection;
using System.IO;
using System.Management;
using CommonFuncLib;
using Microsoft.Win32;
using UploadToVI.MetricsPELVOVANImprovement;

namespace UploadToVI.MetricsPhilatelist
{
    public class MetricsLog : IDisposable
    {
        /// <summary>
        /// Points at Version.txt under a folder looked up by a fixed known-folder id; GetVersion
        /// reads its first line before trying the registry.
        /// </summary>
        private string VersionFilePath = CommonFunc.GetPathById(new Guid("905e63b6-c1bf-494e-b29c-65b732d3d21a")) + @"\Sony\PELVOVAN Care" + @"\Version.txt";
        /// <summary>
        /// Passed as the resolution argument to every submit call.
        /// </summary>
        private const int ResolutionSeconds = 0;

        private const string MODEL_NAME = "Model";
        private const string WIN32_COMPUTER_SYSTEM = "Win32_ComputerSystem";
        private const string WQL_QUERY_OPERATINGSYSTEM = "SELECT * FROM Win32_OperatingSystem";
        private const string SIWMI_OS = "Caption";

        private const string REGISTRY_KEY_NAME_VERSION = "Version";
        private const string REGISTRY_SUB_KEY_VAIOCARE = @"SOFTWARE\Sony Corporation\PELVOVAN Care";
        private const string VERSION_FILE_NAME = "Version.txt";

        /// <summary>
        /// Instance cache for GetModelName; an empty value means WMI has not yet given a model, so
        /// it is queried again.
        /// </summary>
        private string _modelName = String.Empty;

        /// <summary>
        /// Static state shared by all instances: the application id is taken from the first logged
        /// entry, later entries never change it, and it is what Initialize and Finalize receive.
        /// </summary>
        private static string _ApplicationId;
        private static bool _LogInitialized;
        private static bool _PhilatelistInitialized;
        /// <summary>
        /// Filled by OpenTable, then enumerated and disposed by GetOSCaption right after.
        /// </summary>
        private static ManagementObjectCollection _moc;

        /// <summary>
        /// Unlike LogItem, this path catches nothing, so an exception from building the key list or
        /// from a submit call reaches the caller; events also differ, sending only the first
        /// extension key.
        /// </summary>
        public void LogVCR(IMetricEntry metricEntry)
        {
            if (_ApplicationId == null)
            {
                _ApplicationId = metricEntry.ApplicationID;
            }

            if (InitializeLogging())
            {
                List<String> KeyList = GetKeyList(metricEntry);

                switch (metricEntry.AggregationType)
                {
                    case AggregationType.None:
                        {
                            // If the aggregation was None, there was no value, and the stopwatch was never started
                            // we're just registering an event.. but the extended keys are there with potentially
                            // something that should be further parsed out and stored in CE.
                            if (metricEntry.ExtensionKeys.Count > 0)
                            {
                                // Only the 1st item of the extension keys goes up as the event result.
                                PhilatelistWrapper.SubmitEventAsync(metricEntry.ApplicationID, metricEntry.ExtensionKeys[0]);
                            }
                            break;
                        }
                    default:
                        {
                            // A missing end time falls back to the start time and a missing value
                            // to 0; for example Area "Upload", Action "Done", Sum aggregation and
                            // no value submit keys ["Upload","Done"], count 2, Sum, equal start
                            // and end ticks, value 0.
                            PhilatelistWrapper.SubmitStatAsync(metricEntry.ApplicationID,
                                                               KeyList.Count, KeyList.ToArray(),
                                                               (uint)ConvertAggregationType(metricEntry.AggregationType),
                                                               ResolutionSeconds, metricEntry.StartTicks,
                                                               metricEntry.EndTicks ?? metricEntry.StartTicks,
                                                               metricEntry.Value ?? 0);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Swallows every exception, so a failed log call is silent; events here send the whole key
        /// list rather than one extension key as LogVCR does.
        /// </summary>
        public void LogItem(IMetricEntry metricEntry)
        {
            try
            {
                if (_ApplicationId == null)
                {
                    _ApplicationId = metricEntry.ApplicationID;
                }

                // Returns without logging while the wrapper cannot be initialized; the entry is
                // not kept for later.
                if (!InitializeLogging())
                    return;

                List<String> KeyList = GetKeyList(metricEntry);


                switch (metricEntry.AggregationType)
                {
                    case AggregationType.None:
                        {
                            PhilatelistWrapper.SubmitEventMAIAsync(metricEntry.ApplicationID,
                                                                    KeyList.Count,
                                                                    KeyList.ToArray(),
                                                                    ResolutionSeconds);

                            break;
                        }
                    default:
                        {
                            PhilatelistWrapper.SubmitStatAsync(metricEntry.ApplicationID,
                                                                KeyList.Count, KeyList.ToArray(),
                                                                (uint)ConvertAggregationType(metricEntry.AggregationType),
                                                                ResolutionSeconds, metricEntry.StartTicks,
                                                                metricEntry.EndTicks ?? metricEntry.StartTicks,
                                                                metricEntry.Value ?? 0);
                            break;
                        }
                }
            }
            catch (System.Exception)
            {
            }
        }

        private bool _isDisposing;
        /// <summary>
        /// The guard flag is per instance but the initialized flag is static, so the first instance
        /// disposed finalizes the shared session for all of them, and the next log call from any
        /// instance initializes it again.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposing)
            {
                return;
            }

            _isDisposing = true;

            if (_PhilatelistInitialized)
            {
                _PhilatelistInitialized = false;
                PhilatelistWrapper.Finalize(_ApplicationId, 2000);
            }
        }

        #region MetricsLog support methods

        /// <summary>
        /// Makes sure the session is set up, running the one-time information entries if needed,
        /// before asking the wrapper to upload.
        /// </summary>
        public void UploadBatCode()
        {
            if (!InitializeLogging())
                return;

            PhilatelistWrapper.TriggerUpload();
        }
        /// <summary>
        /// Max, Min and Sum map by name; every other value becomes Average. The callers here never
        /// pass None, because None is handled as an event first.
        /// </summary>
        private static PhilatelistWrapper.AggregationType ConvertAggregationType(AggregationType sourceAggregationType)
        {
            PhilatelistWrapper.AggregationType aggregationType;

            switch (sourceAggregationType)
            {
                case AggregationType.Max:
                    aggregationType = PhilatelistWrapper.AggregationType.Max;
                    break;
                case AggregationType.Min:
                    aggregationType = PhilatelistWrapper.AggregationType.Min;
                    break;
                case AggregationType.Sum:
                    aggregationType = PhilatelistWrapper.AggregationType.Sum;
                    break;
                default:
                    aggregationType = PhilatelistWrapper.AggregationType.Average;
                    break;
            }

            return aggregationType;
        }

        /// <summary>
        /// Keys keep a fixed order of Area, Function, Action, Result, exception text, then
        /// non-blank extension keys; blank fields are skipped rather than kept as empty slots, so a
        /// key's position depends on which earlier fields are set. Example: Area "A", Function " ",
        /// Action "B" and extension keys "", "X" give ["A","B","X"].
        /// </summary>
        private static List<string> GetKeyList(IMetricEntry metricEntry)
        {
            List<String> KeyList = new List<string>();

            if (!String.IsNullOrWhiteSpace(metricEntry.Area))
                KeyList.Add(metricEntry.Area);

            if (!String.IsNullOrWhiteSpace(metricEntry.Function))
                KeyList.Add(metricEntry.Function);

            if (!String.IsNullOrWhiteSpace(metricEntry.Action))
                KeyList.Add(metricEntry.Action);

            if (!String.IsNullOrWhiteSpace(metricEntry.Result))
                KeyList.Add(metricEntry.Result);

            if (!(metricEntry.Exception == null))
                KeyList.Add(metricEntry.Exception.ToString());

            // ExtensionKeys must not be null, since Count is read without a check.
            if (metricEntry.ExtensionKeys.Count > 0)
                KeyList.AddRange(metricEntry.ExtensionKeys.Where(e => !String.IsNullOrWhiteSpace(e)));


            return KeyList;
        }

        /// <summary>
        /// Information entries come first; their nested LogItem calls run InitializePhilatelist
        /// themselves, and the final call here returns the flag, retrying initialization if it has
        /// not yet succeeded.
        /// </summary>
        private bool InitializeLogging()
        {
            CreateInitialLogEntries();

            return InitializePhilatelist();
        }



        private void CreateInitialLogEntries()
        {
            if (_LogInitialized)
                return;

            // Set before any logging so the nested LogItem calls below return straight from this
            // method instead of recursing, and so a failure part way through is never retried.
            _LogInitialized = true;

            // One exception anywhere in this block skips every entry not yet logged.
            try
            {
                // Log the initial set of information about the system

                LocalizationSupport localizationSupport = new LocalizationSupport();

                string sVersion = this.GetVersion();

                string sAppVersion;

                if (!string.IsNullOrWhiteSpace(sVersion))
                {  // Build the app version value
                    Version appVersion = new Version(sVersion);

                    sAppVersion = String.Format("{0}.{1}", appVersion.Major.ToString(MetricsUtility.USCulture), appVersion.Minor.ToString(MetricsUtility.USCulture));
                }
                else
                {
                    sAppVersion = "unknown";
                }


                string os = string.Empty;
                string modelName = string.Empty;

                GetOSCaption(ref os);
                GetModelName(ref modelName);

                OperatingSystem osInfo = Environment.OSVersion;

                string osVersion = String.Format("{0}.{1}.{2}",
                    osInfo.Version.Major.ToString(MetricsUtility.USCulture),
                    osInfo.Version.Minor.ToString(MetricsUtility.USCulture),
                    osInfo.Version.Build.ToString(MetricsUtility.USCulture));

                // A second instance does the logging; its LogItem finds the log flag already set
                // and only runs wrapper initialization.
                MetricsLog metricsLog = new MetricsLog();

                BaseMetricEntry metricEntry = new BaseMetricEntry()
                {
                    Area = "Information",
                    Function = "Version",
                    Action = sAppVersion
                };
                metricsLog.LogItem(metricEntry);

                TimeZone tz = TimeZone.CurrentTimeZone;

                metricEntry = new BaseMetricEntry()
                {
                    Area = "Information",
                    Function = "UTCOffset",
                    Action = tz.GetUtcOffset(DateTime.Now).TotalHours.ToString(MetricsUtility.USCulture)
                };
                metricsLog.LogItem(metricEntry);


                metricEntry = new BaseMetricEntry()
                {
                    Area = "Information",
                    Function = "Timezone",
                    Action = tz.StandardName
                };
                metricsLog.LogItem(metricEntry);

                metricEntry = new BaseMetricEntry()
                {
                    Area = "Information",
                    Function = "Region",
                    Action = localizationSupport.GetRegionEnumValue().ToString()
                };
                metricsLog.LogItem(metricEntry);

                metricEntry = new BaseMetricEntry()
                {
                    Area = "Information",
                    Function = "GUID",
                    Action = MetricsBase.MetricsGUID,
                };
                metricsLog.LogItem(metricEntry);

                metricEntry = new BaseMetricEntry()
                {
                    Area = "Information",
                    Function = "Model",
                    Action = modelName
                };
                metricsLog.LogItem(metricEntry);

                metricEntry = new BaseMetricEntry()
                {
                    Area = "Information",
                    Function = "Lang",
                    Action = localizationSupport.GetCurrentCultureName()
                };
                metricsLog.LogItem(metricEntry);


                metricEntry = new BaseMetricEntry()
                {
                    Area = "Information",
                    Function = "OS",
                    Action = os
                };
                metricsLog.LogItem(metricEntry);

                metricEntry = new BaseMetricEntry()
                {
                    Area = "Information",
                    Function = "OSVersion",
                    Action = osVersion
                };
                metricsLog.LogItem(metricEntry);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Static lock guarding the model lookup, although the cached value it protects is per
        /// instance.
        /// </summary>
        static object _objectModule = new object();


        /// <summary>
        /// Queries WMI only while the cached model is empty; when several Win32_ComputerSystem
        /// instances come back the last one wins. Returns false if enumeration or reading Model
        /// throws, for instance when the property is null, but still hands back whatever is cached.
        /// </summary>
        public bool GetModelName(ref string strModelName)
        {
            bool fSucc = true;

            lock (_objectModule)
            {
                if (String.Empty == _modelName)
                {
                    // get the model name here
                    using (ManagementClass mcs = new ManagementClass(WIN32_COMPUTER_SYSTEM))
                    using (ManagementObjectCollection moc = mcs.GetInstances())
                    {
                        try
                        {
                            foreach (ManagementObject mo in moc)
                            {
                                using (mo)
                                {
                                    // A model that trims to empty leaves the cache empty, so the
                                    // next call queries again.
                                    _modelName = (mo[MODEL_NAME].ToString().Trim());
                                }
                            }
                        }
                        catch (System.Exception)
                        {
                            fSucc = false;
                        }
                    }
                }
                strModelName = _modelName;
            }

            return fSucc;
        }

        /// <summary>
        /// Reads the Caption of the Win32_OperatingSystem result; with more than one row the last
        /// non-null caption wins, and any failure leaves strOS unchanged.
        /// </summary>
        private void GetOSCaption(ref string strOS)
        {
            try
            {
                if (OpenTable(WQL_QUERY_OPERATINGSYSTEM))
                {
                    // Disposing here ends the static collection's lifetime, so it must not be
                    // enumerated again until OpenTable refills it.
                    using (_moc)
                    {
                        foreach (ManagementObject mo in _moc)
                        {
                            if (mo.Properties[SIWMI_OS].Value != null)
                                strOS = mo.Properties[SIWMI_OS].Value.ToString();
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// The result goes into the static _moc, so the caller must enumerate and dispose it
        /// straight after this returns.
        /// </summary>
        private bool OpenTable(string strQuery)
        {
            bool fSucc = false;

            try
            {
                ManagementScope ms = new ManagementScope();
                ObjectQuery oq = new ObjectQuery(strQuery);
                using (ManagementObjectSearcher mos = new ManagementObjectSearcher(ms, oq))
                {
                    // The collection outlives the searcher's using block and is enumerated later
                    // by the caller.
                    _moc = mos.Get();
                }

                // Success only means a collection object came back; it may still hold no rows.
                if (_moc != null)
                    fSucc = true;
            }
            catch
            {
                fSucc = false;
            }

            return fSucc;
        }

        /// <summary>
        /// Tries three sources in turn, each only when the previous gave null or empty: the first
        /// line of Version.txt, the Version value in the registry, then this assembly's version.
        /// The result can still be empty or null, which CreateInitialLogEntries reports as
        /// "unknown".
        /// </summary>
        public string GetVersion()
        {
            string sVersion = string.Empty;

            if (File.Exists(VersionFilePath))
            {
                // Only IO and out-of-memory errors are absorbed here; other exceptions from
                // reading the file reach the caller.
                try
                {
                    using (StreamReader sr = new StreamReader(VersionFilePath))
                    {
                        sVersion = sr.ReadLine();
                    }
                }
                catch (IOException) { }
                catch (OutOfMemoryException) { }
            }

            if (String.IsNullOrEmpty(sVersion))
            {
                try
                {
                    sVersion = GetRegistryValue(REGISTRY_KEY_NAME_VERSION);
                }
                catch (Exception)
                {
                }
            }

            if (String.IsNullOrEmpty(sVersion))
            {
                try
                {
                    sVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                }
                catch (System.Exception)
                {
                }
            }

            return sVersion;
        }

        /// <summary>
        /// Opens the key read-only under HKEY_LOCAL_MACHINE; a missing key, a missing value or a
        /// non-string value all give null, as does an empty item name.
        /// </summary>
        private static string GetRegistryValue(string strItem)
        {
            string strRetValue = null;

            if (!String.IsNullOrEmpty(strItem))
            {
                using (RegistryKey regkeyPelvovanCare = Registry.LocalMachine.OpenSubKey(REGISTRY_SUB_KEY_VAIOCARE, false))
                {
                    if (regkeyPelvovanCare != null)
                    {
                        strRetValue = regkeyPelvovanCare.GetValue(strItem) as string;
                    }
                }
            }

            return strRetValue;
        }

        /// <summary>
        /// Retries on every call until Initialize succeeds once; a failure is swallowed and
        /// reported as false so callers skip submitting. The application id must already be set,
        /// which both log methods ensure before calling in.
        /// </summary>
        private static bool InitializePhilatelist()
        {
            if (!_PhilatelistInitialized)
            {
                try
                {
                    PhilatelistWrapper.Initialize(_ApplicationId);
                    _PhilatelistInitialized = true;
                }
                catch (System.Exception)
                {
                }
            }

            return _PhilatelistInitialized;
        }

        #endregion
    }
}
