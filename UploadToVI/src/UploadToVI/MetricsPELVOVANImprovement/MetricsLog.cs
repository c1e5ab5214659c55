/*
 * Turns metric entries into calls on PELVOVANImprovementWrapper, submitting either events or
 * aggregated statistics. Both logging methods record the first application ID they see in a static
 * field, then initialize the wrapper once with that ID; submissions and UploadBatCode's upload
 * trigger proceed only after that initialization succeeds. Keys come from the entry's non-blank
 * Area, Function, Action, Result, exception text and extension keys, in that order. Dispose
 * finalizes the wrapper for the stored ID and clears the static flag, so a later call initializes
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UploadToVI.Metrics;
using PELVOVANImprovementWrapper = UploadToVI.MetricsPhilatelist.PhilatelistWrapper;

namespace UploadToVI.MetricsPELVOVANImprovement
{
    public class MetricsLog : IDisposable
    {
        /// <summary>
        /// Passed as the resolution argument to every submission.
        /// </summary>
        const int ResolutionSeconds = 0;
        private static object _objectModule = new object();
        /// <summary>
        /// Static, so the first ID seen by any instance is used for Initialize and Finalize, even
        /// though each submission passes its own entry's ApplicationID.
        /// </summary>
        private static string _ApplicationId;
        private String _modelName = string.Empty;
        private static bool _LogInitialized = false;
        private static bool _initialized = false;
        private bool _isDisposing = false;

        public MetricsLog()
        {
        }
        private static System.Management.ManagementObjectCollection _moc;

        public void LogVCR(IMetricEntry metricEntry)
        {
            if (_ApplicationId == null)
            {
                _ApplicationId = metricEntry.ApplicationID;
            }

            // Unlike LogItem, exceptions here are not caught, so failures from GetKeyList or the
            // wrapper reach the caller.
            if (InitializeLogging())
            {
                var metricNames = GetKeyList(metricEntry);

                switch (metricEntry.AggregationType)
                {
                    case AggregationType.None:
                        // Only the first extension key is sent; Area, Function and the rest of
                        // metricNames are ignored, and an entry without extension keys sends
                        // nothing.
                        if (metricEntry.ExtensionKeys.Count > 0)
                        {
                            PELVOVANImprovementWrapper.SubmitEventAsync(metricEntry.ApplicationID, metricEntry.ExtensionKeys[0]);
                        }
                        break;

                    default:
                        // A missing EndTicks falls back to StartTicks, giving a zero-length span;
                        // a missing Value becomes 0.
                        PELVOVANImprovementWrapper.SubmitStatAsync(
                            metricEntry.ApplicationID,
                            metricNames.Count,
                            metricNames.ToArray(),
                            (UInt32)ConvertAggregationType(metricEntry.AggregationType),
                            ResolutionSeconds,
                            metricEntry.StartTicks,
                            metricEntry.EndTicks.GetValueOrDefault(metricEntry.StartTicks),
                            metricEntry.Value.GetValueOrDefault()
                            );
                        break;
                }
            }
        }

        public void LogItem(IMetricEntry metricEntry)
        {
            try
            {
                if (_ApplicationId == null)
                {
                    _ApplicationId = metricEntry.ApplicationID;
                }

                if (!InitializeLogging())
                {
                    return;
                }
                var metricNames = GetKeyList(metricEntry);

                switch (metricEntry.AggregationType)
                {
                    case AggregationType.None:
                        // Here the event carries the whole key list, unlike LogVCR's event path.
                        PELVOVANImprovementWrapper.SubmitEventMAIAsync(metricEntry.ApplicationID, metricNames.Count, metricNames.ToArray(), ResolutionSeconds);
                        break;

                    default:
                        PELVOVANImprovementWrapper.SubmitStatAsync(
                            metricEntry.ApplicationID,
                            metricNames.Count,
                            metricNames.ToArray(),
                            (UInt32)ConvertAggregationType(metricEntry.AggregationType),
                            ResolutionSeconds,
                            metricEntry.StartTicks,
                            metricEntry.EndTicks.GetValueOrDefault(metricEntry.StartTicks),
                            metricEntry.Value.GetValueOrDefault()
                            );
                        break;
                }
            }
            catch (Exception)
            {
                //Swallowing any metric exceptions to ensure it does not impact PC performance
            }
        }

        public void Dispose()
        {
            // Repeat calls on one instance do nothing, but _initialized is static, so disposing
            // any instance finalizes the wrapper for all of them.
            if (_isDisposing)
            {
                return;
            }

            _isDisposing = true;

            if (_initialized)
            {
                _initialized = false;
                PELVOVANImprovementWrapper.Finalize(_ApplicationId, 2000);
            }
        }

        public void UploadBatCode()
        {
            // If nothing has been logged yet, _ApplicationId is still null and Initialize receives
            // null.
            if (!InitializeLogging())
            {
                return;
            }
            PELVOVANImprovementWrapper.TriggerUpload();
        }

        private static PELVOVANImprovementWrapper.AggregationType ConvertAggregationType(AggregationType sourceAggregationType)
        {
            // Every value other than Min, Sum and Max maps to Average; None never arrives here
            // because both callers handle it separately.
            switch (sourceAggregationType)
            {
                case AggregationType.Min:
                    return PELVOVANImprovementWrapper.AggregationType.Min;

                case AggregationType.Sum:
                    return PELVOVANImprovementWrapper.AggregationType.Sum;

                case AggregationType.Max:
                    return PELVOVANImprovementWrapper.AggregationType.Max;

                default:
                    return PELVOVANImprovementWrapper.AggregationType.Average;
            }
        }

        private static List<string> GetKeyList(IMetricEntry metricEntry)
        {
            // Example: Area "Sync", Function "", Action "Start", no Result or Exception,
            // ExtensionKeys {"a", " "} gives ["Sync", "Start", "a"].
            var result = new List<string>();
            if (!string.IsNullOrWhiteSpace(metricEntry.Area))
            {
                result.Add(metricEntry.Area);
            }

            if (!string.IsNullOrWhiteSpace(metricEntry.Function))
            {
                result.Add(metricEntry.Function);
            }

            if (!string.IsNullOrWhiteSpace(metricEntry.Action))
            {
                result.Add(metricEntry.Action);
            }

            if (!string.IsNullOrWhiteSpace(metricEntry.Result))
            {
                result.Add(metricEntry.Result);
            }

            if (metricEntry.Exception != null)
            {
                // ToString includes the exception type and message, plus the stack trace when one
                // exists.
                result.Add(metricEntry.Exception.ToString());
            }

            // ExtensionKeys is dereferenced without a null check, so entries must supply a list,
            // possibly empty.
            if (metricEntry.ExtensionKeys.Count > 0)
            {
                result.AddRange(metricEntry.ExtensionKeys.Where(e => !string.IsNullOrWhiteSpace(e)));
            }
            return result;
        }

        private bool InitializeLogging()
        {
            return Initialize();
        }

        private bool OpenTable(string strQuery)
        {
            bool success = false;

            try
            {
                var ms = new System.Management.ManagementScope();
                System.Management.ObjectQuery objQuery = new System.Management.ObjectQuery(strQuery);

                System.Management.ManagementObjectSearcher mos = new System.Management.ManagementObjectSearcher(ms, objQuery);
                _moc = mos.Get();
                if (null != _moc)
                {
                    success = true;
                }
            }
            catch
            {
                success = false;
            }

            return success;
        }

        private static bool Initialize()
        {
            if (!_initialized)
            {
                // If the wrapper throws, _initialized stays false and the exception is dropped, so
                // the next log call tries again.
                try
                {
                    PELVOVANImprovementWrapper.Initialize(_ApplicationId);
                    _initialized = true;
                }
                catch (Exception)
                {
                }
            }
            return _initialized;
        }
    }
}
