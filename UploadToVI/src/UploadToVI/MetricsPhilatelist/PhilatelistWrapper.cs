using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using Microsoft.Win32;
using UploadToVI.MetricsPELVOVANImprovement;

namespace UploadToVI.MetricsPhilatelist
{
    /// <summary>
    /// Wrapper class for the Philatelist collector/aggregator contained
    /// in viaggregator.dll.
    /// </summary>
    public static class PhilatelistWrapper
    {

        /// <summary>
        /// Determines whether data collection is enabled in the registry.
        /// </summary>
        /// <returns>True if data collection is enabled.</returns>
        public static bool IsEnabled()
        {
            var enabled = string.Empty;
            try
            {
                // OpenSubKey returns null when the key is absent, and that case leaves the result
                // false.
                using (RegistryKey root = Registry.LocalMachine.OpenSubKey(DataCollectControl))
                {
                    if (root != null)
                    {
                        // GetValue returns null when the value is missing, and ToString then
                        // throws. The empty catch below swallows this, so the method returns
                        // false. A value that is present counts as enabled only when its text is
                        // exactly "1".
                        enabled = root.GetValue(Enable).ToString();
                    }
                }
            }
            catch (Exception)
            {
            }

            // Any other text, such as "0", "true" or " 1", counts as disabled.
            return enabled != null && enabled.Equals("1");
        }

        /// <summary>
        /// Submits a statistic to the Philatelist DLL via the C++ 
        /// function SubmitStat.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="aggregationType">The aggregation type.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <param name="beginTime">The start time of the submission.</param>
        /// <param name="endTime">The end time of the submission.</param>
        /// <param name="value">The value of the submission.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitStat(
            string appId, 
            AggregationType aggregationType, 
            int resolutionInSeconds, 
            SystemTime beginTime, 
            SystemTime endTime, 
            int value)
        {
            // keyNum is 0 and the list is null. The key count passed must always equal the array
            // length the native side reads.
            return SubmitStat(appId, 0, null, (uint)aggregationType, resolutionInSeconds, beginTime, endTime, value);
        }

        /// <summary>
        /// Submits a statistic to the Philatelist DLL via the C++ 
        /// function SubmitStat.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="aggregationType">The aggregation type.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <param name="beginTime">The start time of the submission.</param>
        /// <param name="endTime">The end time of the submission.</param>
        /// <param name="value">The value of the submission.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitStat(
            string appId, 
            string key1, 
            AggregationType aggregationType, 
            int resolutionInSeconds, 
            SystemTime beginTime, 
            SystemTime endTime, 
            int value)
        {
            return SubmitStat(appId, 1, new[] { key1 }, (uint)aggregationType, resolutionInSeconds, beginTime, endTime, value);
        }

        /// <summary>
        /// Submits a statistic to the Philatelist DLL via the C++ 
        /// function SubmitStat.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="aggregationType">The aggregation type.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <param name="beginTime">The start time of the submission.</param>
        /// <param name="endTime">The end time of the submission.</param>
        /// <param name="value">The value of the submission.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitStat(
            string appId, 
            string key1, 
            string key2, 
            AggregationType aggregationType, 
            int resolutionInSeconds, 
            SystemTime beginTime, 
            SystemTime endTime, 
            int value)
        {
            return SubmitStat(appId, 2, new[] { key1, key2 }, (uint)aggregationType, resolutionInSeconds, beginTime, endTime, value);
        }

        /// <summary>
        /// Submits a statistic to the Philatelist DLL via the C++ 
        /// function SubmitStat.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="aggregationType">The aggregation type.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <param name="beginTime">The start time of the submission.</param>
        /// <param name="endTime">The end time of the submission.</param>
        /// <param name="value">The value of the submission.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitStat(
            string appId, 
            string key1, 
            string key2, 
            string key3, 
            AggregationType aggregationType, 
            int resolutionInSeconds, 
            SystemTime beginTime, 
            SystemTime endTime, 
            int value)
        {
            return SubmitStat(appId, 3, new[] { key1, key2, key3 }, (uint)aggregationType, resolutionInSeconds, beginTime, endTime, value);
        }

        /// <summary>
        /// Submits a statistic to the Philatelist DLL via the C++ 
        /// function SubmitStat.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="key4">The key.</param>
        /// <param name="aggregationType">The aggregation type.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <param name="beginTime">The start time of the submission.</param>
        /// <param name="endTime">The end time of the submission.</param>
        /// <param name="value">The value of the submission.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitStat(
            string appId, 
            string key1, 
            string key2, 
            string key3, 
            string key4, 
            AggregationType aggregationType, 
            int resolutionInSeconds, 
            SystemTime beginTime, 
            SystemTime endTime, 
            int value)
        {
            return SubmitStat(appId, 4, new[] { key1, key2, key3, key4 }, (uint)aggregationType, resolutionInSeconds, beginTime, endTime, value);
        }

        /// <summary>
        /// Submits a statistic to the Philatelist DLL via the C++ 
        /// function SubmitStat.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="key4">The key.</param>
        /// <param name="key5">The key.</param>
        /// <param name="aggregationType">The aggregation type.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <param name="beginTime">The start time of the submission.</param>
        /// <param name="endTime">The end time of the submission.</param>
        /// <param name="value">The value of the submission.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitStat(
            string appId, 
            string key1, 
            string key2, 
            string key3, 
            string key4, 
            string key5, 
            AggregationType aggregationType, 
            int resolutionInSeconds, 
            SystemTime beginTime, 
            SystemTime endTime, 
            int value)
        {
            return SubmitStat(appId, 5, new[] { key1, key2, key3, key4, key5 }, (uint)aggregationType, resolutionInSeconds, beginTime, endTime, value);
        }

        /// <summary>
        /// Submits a statistic asynchronously to the Philatelist DLL via 
        /// the C++ function SubmitStatAsync.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="aggregationType">The aggregation type.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <param name="beginTime">The start time of the submission.</param>
        /// <param name="endTime">The end time of the submission.</param>
        /// <param name="value">The value of the submission.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitStatAsync(
            string appId, 
            AggregationType aggregationType, 
            int resolutionInSeconds, 
            SystemTime beginTime, 
            SystemTime endTime, 
            int value)
        {
            return SubmitStatAsync(appId, 0, null, (uint)aggregationType, resolutionInSeconds, beginTime, endTime, value);
        }

        /// <summary>
        /// Submits a statistic asynchronously to the Philatelist DLL via 
        /// the C++ function SubmitStatAsync.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="aggregationType">The aggregation type.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <param name="beginTime">The start time of the submission.</param>
        /// <param name="endTime">The end time of the submission.</param>
        /// <param name="value">The value of the submission.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitStatAsync(
            string appId, 
            string key1, 
            AggregationType aggregationType, 
            int resolutionInSeconds, 
            SystemTime beginTime, 
            SystemTime endTime, 
            int value)
        {
            return SubmitStatAsync(appId, 1, new[] { key1 }, (uint)aggregationType, resolutionInSeconds, beginTime, endTime, value);
        }

        /// <summary>
        /// Submits a statistic asynchronously to the Philatelist DLL via 
        /// the C++ function SubmitStatAsync.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="aggregationType">The aggregation type.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <param name="beginTime">The start time of the submission.</param>
        /// <param name="endTime">The end time of the submission.</param>
        /// <param name="value">The value of the submission.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitStatAsync(
            string appId, 
            string key1, 
            string key2, 
            AggregationType aggregationType, 
            int resolutionInSeconds, 
            SystemTime beginTime, 
            SystemTime endTime, 
            int value)
        {
            return SubmitStatAsync(appId, 2, new[] { key1, key2 }, (uint)aggregationType, resolutionInSeconds, beginTime, endTime, value);
        }

        /// <summary>
        /// Submits a statistic asynchronously to the Philatelist DLL via 
        /// the C++ function SubmitStatAsync.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="aggregationType">The aggregation type.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <param name="beginTime">The start time of the submission.</param>
        /// <param name="endTime">The end time of the submission.</param>
        /// <param name="value">The value of the submission.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitStatAsync(
            string appId, 
            string key1, 
            string key2, 
            string key3, 
            AggregationType aggregationType, 
            int resolutionInSeconds, 
            SystemTime beginTime, 
            SystemTime endTime, 
            int value)
        {
            return SubmitStatAsync(appId, 3, new[] { key1, key2, key3 }, (uint)aggregationType, resolutionInSeconds, beginTime, endTime, value);
        }

        /// <summary>
        /// Submits a statistic asynchronously to the Philatelist DLL via 
        /// the C++ function SubmitStatAsync.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="key4">The key.</param>
        /// <param name="aggregationType">The aggregation type.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <param name="beginTime">The start time of the submission.</param>
        /// <param name="endTime">The end time of the submission.</param>
        /// <param name="value">The value of the submission.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitStatAsync(
            string appId, 
            string key1, 
            string key2, 
            string key3, 
            string key4, 
            AggregationType aggregationType, 
            int resolutionInSeconds, 
            SystemTime beginTime, 
            SystemTime endTime, 
            int value)
        {
            return SubmitStatAsync(appId, 4, new[] { key1, key2, key3, key4 }, (uint)aggregationType, resolutionInSeconds, beginTime, endTime, value);
        }

        /// <summary>
        /// Submits a statistic asynchronously to the Philatelist DLL via 
        /// the C++ function SubmitStatAsync.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="key4">The key.</param>
        /// <param name="key5">The key.</param>
        /// <param name="aggregationType">The aggregation type.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <param name="beginTime">The start time of the submission.</param>
        /// <param name="endTime">The end time of the submission.</param>
        /// <param name="value">The value of the submission.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitStatAsync(
            string appId, 
            string key1, 
            string key2, 
            string key3, 
            string key4, 
            string key5, 
            AggregationType aggregationType, 
            int resolutionInSeconds, 
            SystemTime beginTime, 
            SystemTime endTime, 
            int value)
        {
            return SubmitStatAsync(appId, 5, new[] { key1, key2, key3, key4, key5 }, (uint)aggregationType, resolutionInSeconds, beginTime, endTime, value);
        }

        /// <summary>
        /// Submits an event to the Philatelist DLL via the C++ function 
        /// SubmitEvent.
        /// 
        /// The event is only queued into and uploaded once per day in the 
        /// local time zone.  If this is not desired, use the duration 
        /// overload of SubmitEvent.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitEvent(string appId)
        {
            // With zero keys, a null key array is passed, which reaches the native side as a null
            // pointer.
            return SubmitEvent(appId, 0, null);
        }

        /// <summary>
        /// Submits an event to the Philatelist DLL via the C++ function 
        /// SubmitEvent.
        /// 
        /// The event is only queued into and uploaded once per day in the 
        /// local time zone.  If this is not desired, use the duration 
        /// overload of SubmitEvent.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitEvent(string appId, string key1)
        {
            return SubmitEvent(appId, 1, new[] { key1 });
        }

        /// <summary>
        /// Submits an event to the Philatelist DLL via the C++ function 
        /// SubmitEvent.
        /// 
        /// The event is only queued into and uploaded once per day in the 
        /// local time zone.  If this is not desired, use the duration 
        /// overload of SubmitEvent.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitEvent(string appId, string key1, string key2)
        {
            return SubmitEvent(appId, 2, new[] { key1, key2 });
        }

        /// <summary>
        /// Submits an event to the Philatelist DLL via the C++ function 
        /// SubmitEvent.
        /// 
        /// The event is only queued into and uploaded once per day in the 
        /// local time zone.  If this is not desired, use the duration 
        /// overload of SubmitEvent.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitEvent(string appId, string key1, string key2, string key3)
        {
            return SubmitEvent(appId, 3, new[] { key1, key2, key3 });
        }

        /// <summary>
        /// Submits an event to the Philatelist DLL via the C++ function 
        /// SubmitEvent.
        /// 
        /// The event is only queued into and uploaded once per day in the 
        /// local time zone.  If this is not desired, use the duration 
        /// overload of SubmitEvent.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="key4">The key.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitEvent(string appId, string key1, string key2, string key3, string key4)
        {
            return SubmitEvent(appId, 4, new[] { key1, key2, key3, key4 });
        }

        /// <summary>
        /// Submits an event to the Philatelist DLL via the C++ function 
        /// SubmitEvent.
        /// 
        /// The event is only queued into and uploaded once per day in the 
        /// local time zone.  If this is not desired, use the duration 
        /// overload of SubmitEvent.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="key4">The key.</param>
        /// <param name="key5">The key.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitEvent(string appId, string key1, string key2, string key3, string key4, string key5)
        {
            return SubmitEvent(appId, 5, new[] { key1, key2, key3, key4, key5 });
        }

        /// <summary>
        /// Submits an event asynchronously to the Philatelist DLL via the 
        /// C++ function SubmitEventAsync.
        /// 
        /// The event is only queued into and uploaded once per day in the 
        /// local time zone.  If this is not desired, use the duration 
        /// overload of SubmitEvent.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitEventAsync(string appId)
        {
            return SubmitEventAsync(appId, 0, null);
        }

        /// <summary>
        /// Submits an event asynchronously to the Philatelist DLL via the 
        /// C++ function SubmitEventAsync.
        /// 
        /// The event is only queued into and uploaded once per day in the 
        /// local time zone.  If this is not desired, use the duration 
        /// overload of SubmitEvent.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitEventAsync(string appId, string key1)
        {
            return SubmitEventAsync(appId, 1, new[] { key1 });
        }

        /// <summary>
        /// Submits an event asynchronously to the Philatelist DLL via the 
        /// C++ function SubmitEventAsync.
        /// 
        /// The event is only queued into and uploaded once per day in the 
        /// local time zone.  If this is not desired, use the duration 
        /// overload of SubmitEvent.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitEventAsync(string appId, string key1, string key2)
        {
            return SubmitEventAsync(appId, 2, new[] { key1, key2 });
        }

        /// <summary>
        /// Submits an event asynchronously to the Philatelist DLL via the 
        /// C++ function SubmitEventAsync.
        /// 
        /// The event is only queued into and uploaded once per day in the 
        /// local time zone.  If this is not desired, use the duration 
        /// overload of SubmitEvent.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitEventAsync(string appId, string key1, string key2, string key3)
        {
            return SubmitEventAsync(appId, 3, new[] { key1, key2, key3 });
        }

        /// <summary>
        /// Submits an event asynchronously to the Philatelist DLL via the 
        /// C++ function SubmitEventAsync.
        /// 
        /// The event is only queued into and uploaded once per day in the 
        /// local time zone.  If this is not desired, use the duration 
        /// overload of SubmitEvent.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="key4">The key.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitEventAsync(string appId, string key1, string key2, string key3, string key4)
        {
            return SubmitEventAsync(appId, 4, new[] { key1, key2, key3, key4 });
        }

        /// <summary>
        /// Submits an event asynchronously to the Philatelist DLL via the 
        /// C++ function SubmitEventAsync.
        /// 
        /// The event is only queued into and uploaded once per day in the 
        /// local time zone.  If this is not desired, use the duration 
        /// overload of SubmitEvent.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="key4">The key.</param>
        /// <param name="key5">The key.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitEventAsync(string appId, string key1, string key2, string key3, string key4, string key5)
        {
            return SubmitEventAsync(appId, 5, new[] { key1, key2, key3, key4, key5 });
        }

        /// <summary>
        /// Submits an event to the Philatelist DLL via the C++ function 
        /// SubmitEventMAI.
        /// 
        /// The event is only queued into and uploaded once every 
        /// resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitEvent(string appId, int resolutionInSeconds)
        {
            // An int after appId selects this overload, which routes to SubmitEventMAI, an
            // optional export. If the DLL lacks that export, the result is NotInitialized.
            return SubmitEventMAI(appId, 0, null, resolutionInSeconds);
        }

        /// <summary>
        /// Submits an event to the Philatelist DLL via the C++ function 
        /// SubmitEventMAI.
        /// 
        /// The event is only queued into and uploaded once every 
        /// resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitEvent(string appId, string key1, int resolutionInSeconds)
        {
            return SubmitEventMAI(appId, 1, new[] { key1 }, resolutionInSeconds);
        }

        /// <summary>
        /// Submits an event to the Philatelist DLL via the C++ function 
        /// SubmitEventMAI.
        /// 
        /// The event is only queued into and uploaded once every 
        /// resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitEvent(string appId, string key1, string key2, int resolutionInSeconds)
        {
            return SubmitEventMAI(appId, 2, new[] { key1, key2 }, resolutionInSeconds);
        }

        /// <summary>
        /// Submits an event to the Philatelist DLL via the C++ function 
        /// SubmitEventMAI.
        /// 
        /// The event is only queued into and uploaded once every 
        /// resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitEvent(string appId, string key1, string key2, string key3, int resolutionInSeconds)
        {
            return SubmitEventMAI(appId, 3, new[] { key1, key2, key3 }, resolutionInSeconds);
        }

        /// <summary>
        /// Submits an event to the Philatelist DLL via the C++ function 
        /// SubmitEventMAI.
        /// 
        /// The event is only queued into and uploaded once every 
        /// resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="key4">The key.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitEvent(string appId, string key1, string key2, string key3, string key4, int resolutionInSeconds)
        {
            return SubmitEventMAI(appId, 4, new[] { key1, key2, key3, key4 }, resolutionInSeconds);
        }

        /// <summary>
        /// Submits an event to the Philatelist DLL via the C++ function 
        /// SubmitEventMAI.
        /// 
        /// The event is only queued into and uploaded once every 
        /// resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="key4">The key.</param>
        /// <param name="key5">The key.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitEvent(string appId, string key1, string key2, string key3, string key4, string key5, int resolutionInSeconds)
        {
            return SubmitEventMAI(appId, 5, new[] { key1, key2, key3, key4, key5 }, resolutionInSeconds);
        }

        /// <summary>
        /// Submits an event to the Philatelist DLL via the C++ function 
        /// SubmitEventMAIAsync.
        /// 
        /// The event is only queued into and uploaded once every 
        /// resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitEventAsync(string appId, int resolutionInSeconds)
        {
            return SubmitEventMAIAsync(appId, 0, null, resolutionInSeconds);
        }

        /// <summary>
        /// Submits an event to the Philatelist DLL via the C++ function 
        /// SubmitEventMAIAsync.
        /// 
        /// The event is only queued into and uploaded once every 
        /// resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitEventAsync(string appId, string key1, int resolutionInSeconds)
        {
            return SubmitEventMAIAsync(appId, 1, new[] { key1 }, resolutionInSeconds);
        }

        /// <summary>
        /// Submits an event to the Philatelist DLL via the C++ function 
        /// SubmitEventMAIAsync.
        /// 
        /// The event is only queued into and uploaded once every 
        /// resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitEventAsync(string appId, string key1, string key2, int resolutionInSeconds)
        {
            return SubmitEventMAIAsync(appId, 2, new[] { key1, key2 }, resolutionInSeconds);
        }

        /// <summary>
        /// Submits an event to the Philatelist DLL via the C++ function 
        /// SubmitEventMAIAsync.
        /// 
        /// The event is only queued into and uploaded once every 
        /// resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitEventAsync(string appId, string key1, string key2, string key3, int resolutionInSeconds)
        {
            return SubmitEventMAIAsync(appId, 3, new[] { key1, key2, key3 }, resolutionInSeconds);
        }

        /// <summary>
        /// Submits an event to the Philatelist DLL via the C++ function 
        /// SubmitEventMAIAsync.
        /// 
        /// The event is only queued into and uploaded once every 
        /// resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="key4">The key.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitEventAsync(string appId, string key1, string key2, string key3, string key4, int resolutionInSeconds)
        {
            return SubmitEventMAIAsync(appId, 4, new[] { key1, key2, key3, key4 }, resolutionInSeconds);
        }

        /// <summary>
        /// Submits an event to the Philatelist DLL via the C++ function 
        /// SubmitEventMAIAsync.
        /// 
        /// The event is only queued into and uploaded once every 
        /// resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="key4">The key.</param>
        /// <param name="key5">The key.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitEventAsync(string appId, string key1, string key2, string key3, string key4, string key5, int resolutionInSeconds)
        {
            return SubmitEventMAIAsync(appId, 5, new[] { key1, key2, key3, key4, key5 }, resolutionInSeconds);
        }

        /// <summary>
        /// Submits a setting stat to the Philatelist DLL via the C++ 
        /// function SubmitSetting.
        /// 
        /// This overload of the call will queue/submit a setting once per day.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSetting(string appId, string key1, int value)
        {
            return SubmitSetting(appId, 1, new[] { key1 }, value);
        }

        /// <summary>
        /// Submits a setting stat to the Philatelist DLL via the C++ 
        /// function SubmitSetting.
        /// 
        /// This overload of the call will queue/submit a setting once per day.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSetting(string appId, string key1, string key2, int value)
        {
            return SubmitSetting(appId, 2, new[] { key1, key2 }, value);
        }

        /// <summary>
        /// Submits a setting stat to the Philatelist DLL via the C++ 
        /// function SubmitSetting.
        /// 
        /// This overload of the call will queue/submit a setting once per day.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSetting(string appId, string key1, string key2, string key3, int value)
        {
            return SubmitSetting(appId, 3, new[] { key1, key2, key3 }, value);
        }

        /// <summary>
        /// Submits a setting stat to the Philatelist DLL via the C++ 
        /// function SubmitSetting.
        /// 
        /// This overload of the call will queue/submit a setting once per day.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="key4">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSetting(string appId, string key1, string key2, string key3, string key4, int value)
        {
            return SubmitSetting(appId, 4, new[] { key1, key2, key3, key4 }, value);
        }

        /// <summary>
        /// Submits a setting stat to the Philatelist DLL via the C++ 
        /// function SubmitSetting.
        /// 
        /// This overload of the call will queue/submit a setting once per day.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="key4">The key.</param>
        /// <param name="key5">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSetting(string appId, string key1, string key2, string key3, string key4, string key5, int value)
        {
            return SubmitSetting(appId, 5, new[] { key1, key2, key3, key4, key5 }, value);
        }

        /// <summary>
        /// Submits a setting stat asynchronously to the Philatelist DLL via 
        /// the C++ function SubmitSettingAsync.
        /// 
        /// This overload of the call will queue/submit a setting once per day.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSettingAsync(string appId, string key1, int value)
        {
            return SubmitSettingAsync(appId, 1, new[] { key1 }, value);
        }

        /// <summary>
        /// Submits a setting stat asynchronously to the Philatelist DLL via 
        /// the C++ function SubmitSettingAsync.
        /// 
        /// This overload of the call will queue/submit a setting once per day.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSettingAsync(string appId, string key1, string key2, int value)
        {
            return SubmitSettingAsync(appId, 2, new[] { key1, key2 }, value);
        }

        /// <summary>
        /// Submits a setting stat asynchronously to the Philatelist DLL via 
        /// the C++ function SubmitSettingAsync.
        /// 
        /// This overload of the call will queue/submit a setting once per day.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSettingAsync(string appId, string key1, string key2, string key3, int value)
        {
            return SubmitSettingAsync(appId, 3, new[] { key1, key2, key3 }, value);
        }

        /// <summary>
        /// Submits a setting stat asynchronously to the Philatelist DLL via 
        /// the C++ function SubmitSettingAsync.
        /// 
        /// This overload of the call will queue/submit a setting once per day.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="key4">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSettingAsync(string appId, string key1, string key2, string key3, string key4, int value)
        {
            return SubmitSettingAsync(appId, 4, new[] { key1, key2, key3, key4 }, value);
        }

        /// <summary>
        /// Submits a setting stat asynchronously to the Philatelist DLL via 
        /// the C++ function SubmitSettingAsync.
        /// 
        /// This overload of the call will queue/submit a setting once per day.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="key4">The key.</param>
        /// <param name="key5">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSettingAsync(string appId, string key1, string key2, string key3, string key4, string key5, int value)
        {
            return SubmitSettingAsync(appId, 5, new[] { key1, key2, key3, key4, key5 }, value);
        }

        /// <summary>
        /// Submits a setting stat to the Philatelist DLL via the C++ 
        /// function SubmitSettingMAI.
        /// 
        /// This overload of the call will only queue/submit a setting once
        /// every resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSetting(string appId, string key1, int value, int resolutionInSeconds)
        {
            // The trailing int resolutionInSeconds sends this to SubmitSettingMAI. Without that
            // argument, the call resolves to the once-per-day SubmitSetting overload.
            return SubmitSettingMAI(appId, 1, new[] { key1 }, value, resolutionInSeconds);
        }

        /// <summary>
        /// Submits a setting stat to the Philatelist DLL via the C++ 
        /// function SubmitSettingMAI.
        /// 
        /// This overload of the call will only queue/submit a setting once
        /// every resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSetting(string appId, string key1, string key2, int value, int resolutionInSeconds)
        {
            return SubmitSettingMAI(appId, 2, new[] { key1, key2 }, value, resolutionInSeconds);
        }

        /// <summary>
        /// Submits a setting stat to the Philatelist DLL via the C++ 
        /// function SubmitSettingMAI.
        /// 
        /// This overload of the call will only queue/submit a setting once
        /// every resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSetting(string appId, string key1, string key2, string key3, int value, int resolutionInSeconds)
        {
            return SubmitSettingMAI(appId, 3, new[] { key1, key2, key3 }, value, resolutionInSeconds);
        }

        /// <summary>
        /// Submits a setting stat to the Philatelist DLL via the C++ 
        /// function SubmitSettingMAI.
        /// 
        /// This overload of the call will only queue/submit a setting once
        /// every resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="key4">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSetting(string appId, string key1, string key2, string key3, string key4, int value, int resolutionInSeconds)
        {
            return SubmitSettingMAI(appId, 4, new[] { key1, key2, key3, key4 }, value, resolutionInSeconds);
        }

        /// <summary>
        /// Submits a setting stat to the Philatelist DLL via the C++ 
        /// function SubmitSettingMAI.
        /// 
        /// This overload of the call will only queue/submit a setting once
        /// every resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="key4">The key.</param>
        /// <param name="key5">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSetting(string appId, string key1, string key2, string key3, string key4, string key5, int value, int resolutionInSeconds)
        {
            return SubmitSettingMAI(appId, 5, new[] { key1, key2, key3, key4, key5 }, value, resolutionInSeconds);
        }

        /// <summary>
        /// Submits a setting stat asynchronously to the Philatelist DLL via
        /// the C++ function SubmitSettingMAIAsync.
        /// 
        /// This overload of the call will only queue/submit a setting once 
        /// every resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSettingAsync(string appId, string key1, int value, int resolutionInSeconds)
        {
            return SubmitSettingMAIAsync(appId, 1, new[] { key1 }, value, resolutionInSeconds);
        }

        /// <summary>
        /// Submits a setting stat asynchronously to the Philatelist DLL via
        /// the C++ function SubmitSettingMAIAsync.
        /// 
        /// This overload of the call will only queue/submit a setting once
        /// every resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSettingAsync(string appId, string key1, string key2, int value, int resolutionInSeconds)
        {
            return SubmitSettingMAIAsync(appId, 2, new[] { key1, key2 }, value, resolutionInSeconds);
        }

        /// <summary>
        /// Submits a setting stat asynchronously to the Philatelist DLL via
        /// the C++ function SubmitSettingMAIAsync.
        /// 
        /// This overload of the call will only queue/submit a setting once
        /// every resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSettingAsync(string appId, string key1, string key2, string key3, int value, int resolutionInSeconds)
        {
            return SubmitSettingMAIAsync(appId, 3, new[] { key1, key2, key3 }, value, resolutionInSeconds);
        }

        /// <summary>
        /// Submits a setting stat asynchronously to the Philatelist DLL via
        /// the C++ function SubmitSettingMAIAsync.
        /// 
        /// This overload of the call will only queue/submit a setting once
        /// every resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="key4">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSettingAsync(string appId, string key1, string key2, string key3, string key4, int value, int resolutionInSeconds)
        {
            return SubmitSettingMAIAsync(appId, 4, new[] { key1, key2, key3, key4 }, value, resolutionInSeconds);
        }

        /// <summary>
        /// Submits a setting stat asynchronously to the Philatelist DLL via
        /// the C++ function SubmitSettingMAIAsync.
        /// 
        /// This overload of the call will only queue/submit a setting once
        /// every resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="key4">The key.</param>
        /// <param name="key5">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSettingAsync(string appId, string key1, string key2, string key3, string key4, string key5, int value, int resolutionInSeconds)
        {
            return SubmitSettingMAIAsync(appId, 5, new[] { key1, key2, key3, key4, key5 }, value, resolutionInSeconds);
        }

        /// <summary>
        /// Submits a setting stat to the Philatelist DLL via the C++ 
        /// function SubmitSettingDiscrete.
        /// 
        /// This overload of the call will queue/submit a setting once per day.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="isOn">If the setting is on or off.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSetting(string appId, string key1, string value, bool isOn)
        {
            // A string value with a bool selects the discrete export. With an int value, the call
            // resolves to the numeric SubmitSetting instead.
            return SubmitSettingDiscrete(appId, 1, new[] { key1 }, value, isOn);
        }

        /// <summary>
        /// Submits a setting stat to the Philatelist DLL via the C++ 
        /// function SubmitSettingDiscrete.
        /// 
        /// This overload of the call will queue/submit a setting once per day.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="isOn">If the setting is on or off.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSetting(string appId, string key1, string key2, string value, bool isOn)
        {
            return SubmitSettingDiscrete(appId, 2, new[] { key1, key2 }, value, isOn);
        }

        /// <summary>
        /// Submits a setting stat to the Philatelist DLL via the C++ 
        /// function SubmitSettingDiscrete.
        /// 
        /// This overload of the call will queue/submit a setting once per day.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="isOn">If the setting is on or off.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSetting(string appId, string key1, string key2, string key3, string value, bool isOn)
        {
            return SubmitSettingDiscrete(appId, 3, new[] { key1, key2, key3 }, value, isOn);
        }

        /// <summary>
        /// Submits a setting stat to the Philatelist DLL via the C++ 
        /// function SubmitSettingDiscrete.
        /// 
        /// This overload of the call will queue/submit a setting once per day.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="key4">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="isOn">If the setting is on or off.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSetting(string appId, string key1, string key2, string key3, string key4, string value, bool isOn)
        {
            return SubmitSettingDiscrete(appId, 4, new[] { key1, key2, key3, key4 }, value, isOn);
        }

        /// <summary>
        /// Submits a setting stat to the Philatelist DLL via the C++ 
        /// function SubmitSettingDiscrete.
        /// 
        /// This overload of the call will queue/submit a setting once per day.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="key4">The key.</param>
        /// <param name="key5">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="isOn">If the setting is on or off.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSetting(string appId, string key1, string key2, string key3, string key4, string key5, string value, bool isOn)
        {
            return SubmitSettingDiscrete(appId, 5, new[] { key1, key2, key3, key4, key5 }, value, isOn);
        }

        /// <summary>
        /// Submits a setting stat asynchronously to the Philatelist DLL via 
        /// the C++ function SubmitSettingDiscreteAsync.
        /// 
        /// This overload of the call will queue/submit a setting once per day.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="isOn">If the setting is on or off.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSettingAsync(string appId, string key1, string value, bool isOn)
        {
            return SubmitSettingDiscreteAsync(appId, 1, new[] { key1 }, value, isOn);
        }

        /// <summary>
        /// Submits a setting stat asynchronously to the Philatelist DLL via 
        /// the C++ function SubmitSettingDiscreteAsync.
        /// 
        /// This overload of the call will queue/submit a setting once per day.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="isOn">If the setting is on or off.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSettingAsync(string appId, string key1, string key2, string value, bool isOn)
        {
            return SubmitSettingDiscreteAsync(appId, 2, new[] { key1, key2 }, value, isOn);
        }

        /// <summary>
        /// Submits a setting stat asynchronously to the Philatelist DLL via 
        /// the C++ function SubmitSettingDiscreteAsync.
        /// 
        /// This overload of the call will queue/submit a setting once per day.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="isOn">If the setting is on or off.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSettingAsync(string appId, string key1, string key2, string key3, string value, bool isOn)
        {
            return SubmitSettingDiscreteAsync(appId, 3, new[] { key1, key2, key3 }, value, isOn);
        }

        /// <summary>
        /// Submits a setting stat asynchronously to the Philatelist DLL via 
        /// the C++ function SubmitSettingDiscreteAsync.
        /// 
        /// This overload of the call will queue/submit a setting once per day.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="key4">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="isOn">If the setting is on or off.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSettingAsync(string appId, string key1, string key2, string key3, string key4, string value, bool isOn)
        {
            return SubmitSettingDiscreteAsync(appId, 4, new[] { key1, key2, key3, key4 }, value, isOn);
        }

        /// <summary>
        /// Submits a setting stat asynchronously to the Philatelist DLL via 
        /// the C++ function SubmitSettingDiscreteAsync.
        /// 
        /// This overload of the call will queue/submit a setting once per day.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="key4">The key.</param>
        /// <param name="key5">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="isOn">If the setting is on or off.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSettingAsync(string appId, string key1, string key2, string key3, string key4, string key5, string value, bool isOn)
        {
            return SubmitSettingDiscreteAsync(appId, 5, new[] { key1, key2, key3, key4, key5 }, value, isOn);
        }

        /// <summary>
        /// Submits a setting stat to the Philatelist DLL via the C++ 
        /// function SubmitSettingDiscreteMAI.
        /// 
        /// This overload of the call will only queue/submit a setting once
        /// every resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="isOn">If the setting is on or off.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSetting(string appId, string key1, string value, bool isOn, int resolutionInSeconds)
        {
            // The discrete MAI export is optional. When it is missing, this returns
            // NotInitialized.
            return SubmitSettingDiscreteMAI(appId, 1, new[] { key1 }, value, isOn, resolutionInSeconds);
        }

        /// <summary>
        /// Submits a setting stat to the Philatelist DLL via the C++ 
        /// function SubmitSettingDiscreteMAI.
        /// 
        /// This overload of the call will only queue/submit a setting once
        /// every resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="isOn">If the setting is on or off.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSetting(string appId, string key1, string key2, string value, bool isOn, int resolutionInSeconds)
        {
            return SubmitSettingDiscreteMAI(appId, 2, new[] { key1, key2 }, value, isOn, resolutionInSeconds);
        }

        /// <summary>
        /// Submits a setting stat to the Philatelist DLL via the C++ 
        /// function SubmitSettingDiscreteMAI.
        /// 
        /// This overload of the call will only queue/submit a setting once
        /// every resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="isOn">If the setting is on or off.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSetting(string appId, string key1, string key2, string key3, string value, bool isOn, int resolutionInSeconds)
        {
            return SubmitSettingDiscreteMAI(appId, 3, new[] { key1, key2, key3 }, value, isOn, resolutionInSeconds);
        }

        /// <summary>
        /// Submits a setting stat to the Philatelist DLL via the C++ 
        /// function SubmitSettingDiscreteMAI.
        /// 
        /// This overload of the call will only queue/submit a setting once
        /// every resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="key4">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="isOn">If the setting is on or off.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSetting(string appId, string key1, string key2, string key3, string key4, string value, bool isOn, int resolutionInSeconds)
        {
            return SubmitSettingDiscreteMAI(appId, 4, new[] { key1, key2, key3, key4 }, value, isOn, resolutionInSeconds);
        }

        /// <summary>
        /// Submits a setting stat to the Philatelist DLL via the C++ 
        /// function SubmitSettingDiscreteMAI.
        /// 
        /// This overload of the call will only queue/submit a setting once
        /// every resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="key4">The key.</param>
        /// <param name="key5">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="isOn">If the setting is on or off.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSetting(string appId, string key1, string key2, string key3, string key4, string key5, string value, bool isOn, int resolutionInSeconds)
        {
            return SubmitSettingDiscreteMAI(appId, 5, new[] { key1, key2, key3, key4, key5 }, value, isOn, resolutionInSeconds);
        }

        /// <summary>
        /// Submits a setting stat asynchronously to the Philatelist DLL via
        /// the C++ function SubmitSettingDiscreteMAIAsync.
        /// 
        /// This overload of the call will only queue/submit a setting once 
        /// every resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="isOn">If the setting is on or off.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSettingAsync(string appId, string key1, string value, bool isOn, int resolutionInSeconds)
        {
            return SubmitSettingDiscreteMAIAsync(appId, 1, new[] { key1 }, value, isOn, resolutionInSeconds);
        }

        /// <summary>
        /// Submits a setting stat asynchronously to the Philatelist DLL via
        /// the C++ function SubmitSettingDiscreteMAIAsync.
        /// 
        /// This overload of the call will only queue/submit a setting once
        /// every resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="isOn">If the setting is on or off.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSettingAsync(string appId, string key1, string key2, string value, bool isOn, int resolutionInSeconds)
        {
            return SubmitSettingDiscreteMAIAsync(appId, 2, new[] { key1, key2 }, value, isOn, resolutionInSeconds);
        }

        /// <summary>
        /// Submits a setting stat asynchronously to the Philatelist DLL via
        /// the C++ function SubmitSettingDiscreteMAIAsync.
        /// 
        /// This overload of the call will only queue/submit a setting once
        /// every resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="isOn">If the setting is on or off.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSettingAsync(string appId, string key1, string key2, string key3, string value, bool isOn, int resolutionInSeconds)
        {
            return SubmitSettingDiscreteMAIAsync(appId, 3, new[] { key1, key2, key3 }, value, isOn, resolutionInSeconds);
        }

        /// <summary>
        /// Submits a setting stat asynchronously to the Philatelist DLL via
        /// the C++ function SubmitSettingDiscreteMAIAsync.
        /// 
        /// This overload of the call will only queue/submit a setting once
        /// every resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="key4">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="isOn">If the setting is on or off.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSettingAsync(string appId, string key1, string key2, string key3, string key4, string value, bool isOn, int resolutionInSeconds)
        {
            return SubmitSettingDiscreteMAIAsync(appId, 4, new[] { key1, key2, key3, key4 }, value, isOn, resolutionInSeconds);
        }

        /// <summary>
        /// Submits a setting stat asynchronously to the Philatelist DLL via
        /// the C++ function SubmitSettingDiscreteMAIAsync.
        /// 
        /// This overload of the call will only queue/submit a setting once
        /// every resolutionInSeconds period.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="key1">The key.</param>
        /// <param name="key2">The key.</param>
        /// <param name="key3">The key.</param>
        /// <param name="key4">The key.</param>
        /// <param name="key5">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="isOn">If the setting is on or off.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>-2147221504 if uninitialized, -2147213312 for bad parameters,
        /// otherwise 0 for success, or various other error codes.</returns>
        public static int SubmitSettingAsync(string appId, string key1, string key2, string key3, string key4, string key5, string value, bool isOn, int resolutionInSeconds)
        {
            return SubmitSettingDiscreteMAIAsync(appId, 5, new[] { key1, key2, key3, key4, key5 }, value, isOn, resolutionInSeconds);
        }

        /// <summary>
        /// Loads viaggregator.dll, binds its exported functions and
        /// initializes the Philatelist library.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <returns>
        /// 1 if already initialized,
        /// -2147221504 if the library functions could not be bound, otherwise
        /// 0 for success, or various other error codes.
        /// </returns>
        public static int Initialize(string appId)
        {
            int returnStatus;
            try
            {
                // Taking the writer lock waits for every in-flight submission to release its
                // reader lock, so no submit call can be using the delegates while they are
                // replaced here. After TimeOut (10000 ms) without the lock, AcquireWriterLock
                // throws ApplicationException, which the outer catch turns into InternalFail. The
                // inner finally is never entered in that case, so it never releases a lock that
                // was not taken.
                Rwlock.AcquireWriterLock(TimeOut);
                IntPtr applicationId = IntPtr.Zero;

                try
                {
                    // A repeated call returns 1 here, but the finally block still runs with
                    // _initialSuccess true and increments _refCount. Every call to Initialize,
                    // including this early return, therefore needs its own matching Finalize
                    // before the library is actually finalized.
                    if (_initialSuccess)
                    {
                        return 1;
                    }

                    var programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                    // Environment.SpecialFolder.ProgramFiles follows the bitness of the process. A
                    // 32-bit process on a 64-bit Windows resolves it to the "Program Files (x86)"
                    // folder, so the DLL must be installed under the folder that matches the
                    // process.
                    var dllPath = Path.Combine(programFiles, Path.Combine("Sony", Path.Combine("PELVOVAN Improvement", "viaggregator.dll")));

                    // An earlier DllInvoke can remain after Finalize, because Finalize clears the
                    // delegates but leaves _dllInvoke in place. It is released here before the DLL
                    // is loaded again.
                    if (null != _dllInvoke)
                    {
                        _dllInvoke.Release();
                        _dllInvoke = null;
                    }

                    _dllInvoke = new DllInvoke(dllPath);
                    // Each export is bound by name to a Cdecl delegate type declared below. The
                    // signature of every delegate must match the native export exactly, or the
                    // call corrupts the stack.
                    _submitStatDelegate = (SubmitStatDelegate)_dllInvoke.Invoke("SubmitStat", typeof(SubmitStatDelegate));
                    _submitStatAsyncDelegate = (SubmitStatAsyncDelegate)_dllInvoke.Invoke("SubmitStatAsync", typeof(SubmitStatAsyncDelegate));
                    _submitEventDelegate = (SubmitEventDelegate)_dllInvoke.Invoke("SubmitEvent", typeof(SubmitEventDelegate));
                    _submitEventAsyncDelegate = (SubmitEventAsyncDelegate)_dllInvoke.Invoke("SubmitEventAsync", typeof(SubmitEventAsyncDelegate));
                    _submitEventMAIDelegate = (SubmitEventMAIDelegate)_dllInvoke.Invoke("SubmitEventMAI", typeof(SubmitEventMAIDelegate));
                    _submitEventMAIAsyncDelegate = (SubmitEventMAIAsyncDelegate)_dllInvoke.Invoke("SubmitEventMAIAsync", typeof(SubmitEventMAIAsyncDelegate));
                    _submitSettingDelegate = (SubmitSettingDelegate)_dllInvoke.Invoke("SubmitSetting", typeof(SubmitSettingDelegate));
                    _submitSettingAsyncDelegate = (SubmitSettingAsyncDelegate)_dllInvoke.Invoke("SubmitSettingAsync", typeof(SubmitSettingAsyncDelegate));
                    _submitSettingMAIDelegate = (SubmitSettingMAIDelegate)_dllInvoke.Invoke("SubmitSettingMAI", typeof(SubmitSettingMAIDelegate));
                    _submitSettingMAIAsyncDelegate = (SubmitSettingMAIAsyncDelegate)_dllInvoke.Invoke("SubmitSettingMAIAsync", typeof(SubmitSettingMAIAsyncDelegate));
                    _submitSettingDiscreteDelegate = (SubmitSettingDiscreteDelegate)_dllInvoke.Invoke("SubmitSettingDiscrete", typeof(SubmitSettingDiscreteDelegate));
                    _submitSettingDiscreteAsyncDelegate = (SubmitSettingDiscreteAsyncDelegate)_dllInvoke.Invoke("SubmitSettingDiscreteAsync", typeof(SubmitSettingDiscreteAsyncDelegate));
                    _submitSettingDiscreteMAIDelegate = (SubmitSettingDiscreteMAIDelegate)_dllInvoke.Invoke("SubmitSettingDiscreteMAI", typeof(SubmitSettingDiscreteMAIDelegate));
                    _submitSettingDiscreteMAIAsyncDelegate = (SubmitSettingDiscreteMAIAsyncDelegate)_dllInvoke.Invoke("SubmitSettingDiscreteMAIAsync", typeof(SubmitSettingDiscreteMAIAsyncDelegate));
                    _waitForTerminationDelegate = (WaitForTerminationDelegate)_dllInvoke.Invoke("WaitForTermination", typeof(WaitForTerminationDelegate));
                    _initializeDelegate = (InitializeDelegate)_dllInvoke.Invoke("Initialize", typeof(InitializeDelegate));
                    _finalizeDelegate = (FinalizeDelegate)_dllInvoke.Invoke("Finalize", typeof(FinalizeDelegate));
                    _flushQueueDelegate = (FlushQueueDelegate)_dllInvoke.Invoke("FlushQueue", typeof(FlushQueueDelegate));
                    _triggerUploadDelegate = (TriggerUploadDelegate)_dllInvoke.Invoke("TriggerUpload", typeof(TriggerUploadDelegate));
                    _pelvovanCareIntelUploadDelegate = (PELVOVANCareIntelUploadDelegate)_dllInvoke.Invoke("PELVOVANCareIntelUpload", typeof(PELVOVANCareIntelUploadDelegate));

                    // Only these exports are mandatory. The MAI variants, Initialize, Finalize,
                    // FlushQueue, TriggerUpload and PELVOVANCareIntelUpload may be absent.
                    // Wrappers whose delegate is null return NotInitialized, or do nothing,
                    // instead of failing here.
                    var requiredDelegates = new List<object>
                    {
                        _submitStatDelegate,
                        _submitStatAsyncDelegate,
                        _submitEventDelegate,
                        _submitEventAsyncDelegate,
                        _submitSettingDelegate,
                        _submitSettingAsyncDelegate,
                        _submitSettingDiscreteDelegate,
                        _submitSettingDiscreteAsyncDelegate,
                        _waitForTerminationDelegate
                    };

                    // If any mandatory export is missing, _initialSuccess stays false. No
                    // reference is counted, and the caller gets NotInitialized (-2147221504, which
                    // is 0x80040000). The delegates that did bind stay assigned, so a later
                    // Initialize call retries the whole load.
                    if (!AllItemsSet(requiredDelegates))
                    {
                        return (int)ViReturn.NotInitialized;
                    }

                    // The flag is set before the native Initialize runs, so the reference is
                    // counted even when the native call reports an error. The caller must still
                    // call Finalize to balance it.
                    _initialSuccess = true;

                    // Without a native Initialize export, binding the exports counts as a full
                    // success.
                    if (null == _initializeDelegate)
                    {
                        return (int)ViReturn.Ok;
                    }

                    // The id is passed as a UTF-16 string in unmanaged memory. The finally block
                    // frees it after the native call returns.
                    applicationId = StringToIntPtr(appId);
                    returnStatus = _initializeDelegate(applicationId);
                }
                finally
                {
                    if (_initialSuccess)
                    {
                        _refCount++;
                    }

                    // This runs on every path. FreeHGlobal ignores IntPtr.Zero, so an early return
                    // before the id was allocated is harmless.
                    FreeIntPtr(applicationId);

                    Rwlock.ReleaseWriterLock();
                }
            }
            catch (Exception)
            {
                // Lock timeouts and exceptions from DllInvoke or from the binding end up here. Any
                // status set earlier is replaced by InternalFail (0x80044000).
                returnStatus = (int)ViReturn.InternalFail;
            }

            return returnStatus;
        }

        /// <summary>
        /// Finalizes the Philatelist library once the last user releases it.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="timeoutInMs">The timeout in milliseconds.</param>
        /// <returns>
        /// -2147221504 if uninitialized,
        /// 1 if other users still hold the library, otherwise
        /// 0 for success, or various other error codes.
        /// </returns>
        public static int Finalize(string appId, uint timeoutInMs)
        {
            // NotInitialized is the result when Initialize never succeeded or Finalize has already
            // run for the last reference.
            int returnStatus = (int)ViReturn.NotInitialized;
            try
            {
                // The writer lock keeps submissions out while the delegates below are cleared.
                // Otherwise a reader could pick up a delegate just as it is set to null.
                Rwlock.AcquireWriterLock(TimeOut);
                IntPtr applicationId = IntPtr.Zero;

                try
                {
                    if (_initialSuccess)
                    {
                        // The reference count decides when the library is finalized. Example:
                        // after two Initialize calls, the first Finalize drops the count to 1 and
                        // returns 1 without touching the library. Only the second Finalize reaches
                        // zero and shuts it down.
                        if (--_refCount > 0)
                        {
                            returnStatus = 1;
                        }
                        else
                        {
                            // Ok is the result when the DLL exports neither Finalize nor
                            // WaitForTermination.
                            returnStatus = (int)ViReturn.Ok;
                            applicationId = StringToIntPtr(appId);
                            // The native Finalize is preferred and receives the application id.
                            // WaitForTermination is the fallback and only receives the timeout.
                            if (null != _finalizeDelegate)
                            {
                                returnStatus = _finalizeDelegate(applicationId, timeoutInMs);
                            }
                            else if (null != _waitForTerminationDelegate)
                            {
                                returnStatus = _waitForTerminationDelegate(timeoutInMs);
                            }

                            // After this point, every submit, flush, trigger and upload wrapper
                            // sees null delegates and returns NotInitialized or does nothing,
                            // until the next successful Initialize.
                            _submitStatDelegate = null;
                            _submitStatAsyncDelegate = null;
                            _submitEventDelegate = null;
                            _submitEventAsyncDelegate = null;
                            _submitEventMAIDelegate = null;
                            _submitEventMAIAsyncDelegate = null;
                            _submitSettingDelegate = null;
                            _submitSettingAsyncDelegate = null;
                            _submitSettingMAIDelegate = null;
                            _submitSettingMAIAsyncDelegate = null;
                            _submitSettingDiscreteDelegate = null;
                            _submitSettingDiscreteAsyncDelegate = null;
                            _submitSettingDiscreteMAIDelegate = null;
                            _submitSettingDiscreteMAIAsyncDelegate = null;
                            _waitForTerminationDelegate = null;
                            _initializeDelegate = null;
                            _finalizeDelegate = null;
                            _flushQueueDelegate = null;
                            _triggerUploadDelegate = null;
                            _pelvovanCareIntelUploadDelegate = null;
                            // Clearing the flag lets the next Initialize load and bind the DLL
                            // again instead of returning 1.
                            _initialSuccess = false;
                        }
                    }
                }
                finally
                {
                    FreeIntPtr(applicationId);

                    Rwlock.ReleaseWriterLock();
                }
            }
            catch (Exception)
            {
                returnStatus = (int)ViReturn.InternalFail;
            }

            return returnStatus;
        }

        /// <summary>
        /// Returns error codes from the Philatelist C++ DLL.
        /// </summary>
        public enum ViReturn : int
        {
            /// <summary>
            /// The outcome was a success.
            /// </summary>
            Ok = 0,

            /// <summary>
            /// An unspecified error occurred.
            /// </summary>
            Fail = 1,

            /// <summary>
            /// The Philatelist library was not initialized.
            /// </summary>
            NotInitialized = unchecked((int)0x80040000),

            /// <summary>
            /// Data collection is not allowed.
            /// </summary>
            CollectionNotAllowed = unchecked((int)0x80041000),

            /// <summary>
            /// Invalid parameter was passed to the DLL.
            /// </summary>
            InvalidParameter = unchecked((int)0x80042000),

            /// <summary>
            /// Max stat reached.  No more can be pushed into the queue.
            /// </summary>
            MaxStat = unchecked((int)0x80043000),

            /// <summary>
            /// Internal error not otherwise specified.
            /// </summary>
            InternalFail = unchecked((int)0x80044000),
        }

        /// <summary>
        /// Types of aggregations supported by Philatelist.
        /// </summary>
        public enum AggregationType : int
        {
            /// <summary>
            /// Sum aggregation: adds up all values from the period.
            /// </summary>
            Sum,

            /// <summary>
            /// Maximum aggregation: determines the maximum values from
            /// the period.
            /// </summary>
            Max,

            /// <summary>
            /// Minimum aggregation: determines the minimum value from the
            /// period.
            /// </summary>
            Min,

            /// <summary>
            /// Aggregation for taking the total count then dividing by
            /// number of instances.
            /// </summary>
            Average,
        }

        /// <summary>
        /// Submits a statistic.
        /// </summary>
        /// <param name="appId">The application Id.</param>
        /// <param name="keyNum">The number of key parameters contained within keyList.</param>
        /// <param name="keyList">The keys.</param>
        /// <param name="aggregationType">The aggregation type.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <param name="beginTime">The start time of the submission.</param>
        /// <param name="endTime">The end time of the submission.</param>
        /// <param name="value">The value of the submission.</param>
        /// <returns>
        /// -2147221504 if uninitialized,
        /// -2147213312 for bad parameters, otherwise
        /// 0 for success, or various other error codes.
        /// </returns>
        public static int SubmitStat(
            string appId, 
            int keyNum, 
            string[] keyList, 
            uint aggregationType, 
            int resolutionInSeconds, 
            SystemTime beginTime, 
            SystemTime endTime, 
            int value)
        {
            // If the export was not bound, this initial value is what gets returned.
            int returnStatus = (int)ViReturn.NotInitialized;
            try
            {
                // A reader lock lets many submissions run at once. It only excludes Initialize and
                // Finalize, which hold the writer lock. A 10000 ms timeout throws
                // ApplicationException, and the catch below reports it as InternalFail.
                Rwlock.AcquireReaderLock(TimeOut);
                IntPtr applicationId = IntPtr.Zero;
                IntPtr[] keys = null;

                try
                {
                    if (null != _submitStatDelegate)
                    {
                        applicationId = StringToIntPtr(appId);
                        // keyNum is passed through unchanged and must equal keyList.Length. The
                        // typed overloads use 0 with a null list, which marshals as a null
                        // pointer, and 1 to 5 with arrays of that length.
                        keys = StringsToIntPtrs(keyList);
                        // The key array is marshalled as an array of pointers to UTF-16 strings.
                        // It is valid only for the duration of this call.
                        returnStatus = _submitStatDelegate(applicationId, keyNum, keys, aggregationType, resolutionInSeconds, beginTime, endTime, value);
                    }
                }
                finally
                {
                    // Memory is freed after the native call returns, so the native side must copy
                    // any strings it keeps. This matters for the asynchronous exports too.
                    FreeIntPtr(applicationId);

                    FreeIntPtrs(keys);

                    Rwlock.ReleaseReaderLock();
                }
            }
            catch (Exception)
            {
                returnStatus = (int)ViReturn.InternalFail;
            }

            return returnStatus;
        }

        /// <summary>
        /// Submits a statistic asynchronously.
        /// </summary>
        /// <param name="applicationID">The application Id.</param>
        /// <param name="keyNum">The number of key parameters contained within keyList.</param>
        /// <param name="keyList">The keys.</param>
        /// <param name="uiAggregationType">The aggregation type.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <param name="beginTime">The start time of the submission.</param>
        /// <param name="endTime">The end time of the submission.</param>
        /// <param name="value">The value of the submission.</param>
        /// <returns>
        /// -2147221504 if uninitialized,
        /// -2147213312 for bad parameters, otherwise
        /// 0 for success, or various other error codes.
        /// </returns>
        public static int SubmitStatAsync(
            string applicationID, 
            int keyNum, 
            string[] keyList, 
            uint uiAggregationType,
            int resolutionInSeconds,
            SystemTime beginTime,
            SystemTime endTime,
            int value)
        {
            int returnStatus = (int)ViReturn.NotInitialized;
            try
            {
                // This follows the same lock, marshalling and cleanup rules as SubmitStat. Only
                // the native export differs.
                Rwlock.AcquireReaderLock(TimeOut);
                IntPtr applicationId = IntPtr.Zero;
                IntPtr[] keys = null;

                try
                {
                    if (null != _submitStatAsyncDelegate)
                    {
                        applicationId = StringToIntPtr(applicationID);
                        keys = StringsToIntPtrs(keyList);
                        // uiAggregationType is the AggregationType value cast to uint: Sum is 0,
                        // Max 1, Min 2 and Average 3.
                        returnStatus = _submitStatAsyncDelegate(applicationId, keyNum, keys, uiAggregationType, resolutionInSeconds, beginTime, endTime, value);
                    }
                }
                finally
                {
                    // Freed as soon as the export returns, even though the submission is
                    // asynchronous.
                    FreeIntPtr(applicationId);

                    FreeIntPtrs(keys);

                    Rwlock.ReleaseReaderLock();
                }
            }
            catch (Exception)
            {
                returnStatus = (int)ViReturn.InternalFail;
            }

            return returnStatus;
        }

        /// <summary>
        /// Submits an event.
        /// </summary>
        /// <param name="applicationID">The application Id.</param>
        /// <param name="keyNum">The number of key parameters contained within keyList.</param>
        /// <param name="keyList">The keys.</param>
        /// <returns>
        /// -2147221504 if uninitialized,
        /// -2147213312 for bad parameters, otherwise
        /// 0 for success, or various other error codes.
        /// </returns>
        public static int SubmitEvent(string applicationID, int keyNum, string[] keyList)
        {
            int returnStatus = (int)ViReturn.NotInitialized;
            try
            {
                // Reader lock: this call runs alongside other submissions, but never during
                // Initialize or Finalize.
                Rwlock.AcquireReaderLock(TimeOut);
                IntPtr applicationId = IntPtr.Zero;
                IntPtr[] keys = null;

                try
                {
                    if (null != _submitEventDelegate)
                    {
                        applicationId = StringToIntPtr(applicationID);
                        keys = StringsToIntPtrs(keyList);
                        // The native side is responsible for applying the once-per-day rule to
                        // this event; this wrapper does not enforce it.
                        returnStatus = _submitEventDelegate(applicationId, keyNum, keys);
                    }
                }
                finally
                {
                    FreeIntPtr(applicationId);

                    FreeIntPtrs(keys);

                    Rwlock.ReleaseReaderLock();
                }
            }
            catch (Exception)
            {
                returnStatus = (int)ViReturn.InternalFail;
            }

            return returnStatus;
        }

        /// <summary>
        /// Submits an event asynchronously.
        /// </summary>
        /// <param name="applicationID">The application Id.</param>
        /// <param name="keyNum">The number of key parameters contained within keyList.</param>
        /// <param name="keyList">The keys.</param>
        /// <returns>
        /// -2147221504 if uninitialized,
        /// -2147213312 for bad parameters, otherwise
        /// 0 for success, or various other error codes.
        /// </returns>
        public static int SubmitEventAsync(string applicationID, int keyNum, string[] keyList)
        {
            int returnStatus = (int)ViReturn.NotInitialized;
            try
            {
                Rwlock.AcquireReaderLock(TimeOut);
                IntPtr applicationId = IntPtr.Zero;
                IntPtr[] keys = null;

                try
                {
                    // A null delegate means Initialize has not succeeded, or Finalize has cleared
                    // the delegates. The method then returns NotInitialized.
                    if (null != _submitEventAsyncDelegate)
                    {
                        applicationId = StringToIntPtr(applicationID);
                        keys = StringsToIntPtrs(keyList);
                        returnStatus = _submitEventAsyncDelegate(applicationId, keyNum, keys);
                    }
                }
                finally
                {
                    FreeIntPtr(applicationId);

                    FreeIntPtrs(keys);

                    Rwlock.ReleaseReaderLock();
                }
            }
            catch (Exception)
            {
                returnStatus = (int)ViReturn.InternalFail;
            }

            return returnStatus;
        }

        /// <summary>
        /// Submits an event.
        /// </summary>
        /// <param name="applicationID">The application Id.</param>
        /// <param name="keyNum">The number of key parameters contained within keyList.</param>
        /// <param name="keyList">The keys.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>
        /// -2147221504 if uninitialized,
        /// -2147213312 for bad parameters, otherwise
        /// 0 for success, or various other error codes.
        /// </returns>
        public static int SubmitEventMAI(string applicationID, int keyNum, string[] keyList, int resolutionInSeconds)
        {
            int returnStatus = (int)ViReturn.NotInitialized;
            try
            {
                Rwlock.AcquireReaderLock(TimeOut);
                IntPtr applicationId = IntPtr.Zero;
                IntPtr[] keys = null;

                try
                {
                    // SubmitEventMAI is an optional export. When the DLL lacks it, this returns
                    // NotInitialized even though Initialize succeeded.
                    if (null != _submitEventMAIDelegate)
                    {
                        applicationId = StringToIntPtr(applicationID);
                        keys = StringsToIntPtrs(keyList);
                        // resolutionInSeconds sets the window within which the native side queues
                        // the event only once.
                        returnStatus = _submitEventMAIDelegate(applicationId, keyNum, keys, resolutionInSeconds);
                    }
                }
                finally
                {
                    FreeIntPtr(applicationId);

                    FreeIntPtrs(keys);

                    Rwlock.ReleaseReaderLock();
                }
            }
            catch (Exception)
            {
                returnStatus = (int)ViReturn.InternalFail;
            }

            return returnStatus;
        }

        /// <summary>
        /// Submits an event asynchronously.
        /// </summary>
        /// <param name="applicationID">The application Id.</param>
        /// <param name="keyNum">The number of key parameters contained within keyList.</param>
        /// <param name="keyList">The keys.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>
        /// -2147221504 if uninitialized,
        /// -2147213312 for bad parameters, otherwise
        /// 0 for success, or various other error codes.
        /// </returns>
        [HandleProcessCorruptedStateExceptions]
        public static int SubmitEventMAIAsync(string applicationID, int keyNum, string[] keyList, int resolutionInSeconds)
        {
            // This method carries HandleProcessCorruptedStateExceptions. On .NET 4, that lets the
            // catch below also handle corrupted-state exceptions raised inside the native call,
            // such as access violations, and turn them into InternalFail. The other wrappers do
            // not carry the attribute, so such exceptions pass through them.
            int returnStatus = (int)ViReturn.NotInitialized;
            try
            {
                Rwlock.AcquireReaderLock(TimeOut);
                IntPtr applicationId = IntPtr.Zero;
                IntPtr[] keys = null;

                try
                {
                    // This is an optional export, like SubmitEventMAI.
                    if (null != _submitEventMAIAsyncDelegate)
                    {
                        applicationId = StringToIntPtr(applicationID);
                        keys = StringsToIntPtrs(keyList);
                        returnStatus = _submitEventMAIAsyncDelegate(applicationId, keyNum, keys, resolutionInSeconds);
                    }
                }
                finally
                {
                    FreeIntPtr(applicationId);

                    FreeIntPtrs(keys);

                    Rwlock.ReleaseReaderLock();
                }
            }
            catch (Exception)
            {
                returnStatus = (int)ViReturn.InternalFail;
            }

            return returnStatus;
        }

        /// <summary>
        /// Submits a setting.
        /// </summary>
        /// <param name="applicationID">The application Id.</param>
        /// <param name="keyNum">The number of key parameters contained within keyList.</param>
        /// <param name="keyList">The keys.</param>
        /// <param name="value">The value.</param>
        /// <returns>
        /// -2147221504 if uninitialized,
        /// -2147213312 for bad parameters, otherwise
        /// 0 for success, or various other error codes.
        /// </returns>
        public static int SubmitSetting(string applicationID, int keyNum, string[] keyList, int value)
        {
            int returnStatus = (int)ViReturn.NotInitialized;
            try
            {
                Rwlock.AcquireReaderLock(TimeOut);
                IntPtr applicationId = IntPtr.Zero;
                IntPtr[] keys = null;

                try
                {
                    // This is a mandatory export, so it is non-null whenever Initialize succeeded
                    // and Finalize has not run.
                    if (null != _submitSettingDelegate)
                    {
                        applicationId = StringToIntPtr(applicationID);
                        keys = StringsToIntPtrs(keyList);
                        returnStatus = _submitSettingDelegate(applicationId, keyNum, keys, value);
                    }
                }
                finally
                {
                    FreeIntPtr(applicationId);

                    FreeIntPtrs(keys);

                    Rwlock.ReleaseReaderLock();
                }
            }
            catch (Exception)
            {
                returnStatus = (int)ViReturn.InternalFail;
            }

            return returnStatus;
        }

        /// <summary>
        /// Submits a setting asynchronously.
        /// </summary>
        /// <param name="applicationID">The application Id.</param>
        /// <param name="keyNum">The number of key parameters contained within keyList.</param>
        /// <param name="keyList">The keys.</param>
        /// <param name="value">The value.</param>
        /// <returns>
        /// -2147221504 if uninitialized,
        /// -2147213312 for bad parameters, otherwise
        /// 0 for success, or various other error codes.
        /// </returns>
        public static int SubmitSettingAsync(string applicationID, int keyNum, string[] keyList, int value)
        {
            int returnStatus = (int)ViReturn.NotInitialized;
            try
            {
                Rwlock.AcquireReaderLock(TimeOut);
                IntPtr applicationId = IntPtr.Zero;
                IntPtr[] keys = null;

                try
                {
                    if (null != _submitSettingAsyncDelegate)
                    {
                        applicationId = StringToIntPtr(applicationID);
                        keys = StringsToIntPtrs(keyList);
                        returnStatus = _submitSettingAsyncDelegate(applicationId, keyNum, keys, value);
                    }
                }
                finally
                {
                    FreeIntPtr(applicationId);

                    FreeIntPtrs(keys);

                    Rwlock.ReleaseReaderLock();
                }
            }
            catch (Exception)
            {
                returnStatus = (int)ViReturn.InternalFail;
            }

            return returnStatus;
        }

        /// <summary>
        /// Submits a setting.
        /// </summary>
        /// <param name="applicationID">The application Id.</param>
        /// <param name="keyNum">The number of key parameters contained within keyList.</param>
        /// <param name="keyList">The keys.</param>
        /// <param name="value">The value.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>
        /// -2147221504 if uninitialized,
        /// -2147213312 for bad parameters, otherwise
        /// 0 for success, or various other error codes.
        /// </returns>
        public static int SubmitSettingMAI(string applicationID, int keyNum, string[] keyList, int value, int resolutionInSeconds)
        {
            int returnStatus = (int)ViReturn.NotInitialized;
            try
            {
                Rwlock.AcquireReaderLock(TimeOut);
                IntPtr applicationId = IntPtr.Zero;
                IntPtr[] keys = null;

                try
                {
                    // This is an optional export. When it is missing, the result is NotInitialized
                    // even after a successful Initialize.
                    if (null != _submitSettingMAIDelegate)
                    {
                        applicationId = StringToIntPtr(applicationID);
                        keys = StringsToIntPtrs(keyList);
                        returnStatus = _submitSettingMAIDelegate(applicationId, keyNum, keys, value, resolutionInSeconds);
                    }
                }
                finally
                {
                    FreeIntPtr(applicationId);

                    FreeIntPtrs(keys);

                    Rwlock.ReleaseReaderLock();
                }
            }
            catch (Exception)
            {
                returnStatus = (int)ViReturn.InternalFail;
            }

            return returnStatus;
        }

        /// <summary>
        /// Submits a setting asynchronously.
        /// </summary>
        /// <param name="applicationID">The application Id.</param>
        /// <param name="keyNum">The number of key parameters contained within keyList.</param>
        /// <param name="keyList">The keys.</param>
        /// <param name="value">The value.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>
        /// -2147221504 if uninitialized,
        /// -2147213312 for bad parameters, otherwise
        /// 0 for success, or various other error codes.
        /// </returns>
        public static int SubmitSettingMAIAsync(string applicationID, int keyNum, string[] keyList, int value, int resolutionInSeconds)
        {
            int returnStatus = (int)ViReturn.NotInitialized;
            try
            {
                Rwlock.AcquireReaderLock(TimeOut);
                IntPtr applicationId = IntPtr.Zero;
                IntPtr[] keys = null;

                try
                {
                    // This is an optional export. When it is missing, the result is NotInitialized
                    // even after a successful Initialize.
                    if (null != _submitSettingMAIAsyncDelegate)
                    {
                        applicationId = StringToIntPtr(applicationID);
                        keys = StringsToIntPtrs(keyList);
                        returnStatus = _submitSettingMAIAsyncDelegate(applicationId, keyNum, keys, value, resolutionInSeconds);
                    }
                }
                finally
                {
                    FreeIntPtr(applicationId);

                    FreeIntPtrs(keys);

                    Rwlock.ReleaseReaderLock();
                }
            }
            catch (Exception)
            {
                returnStatus = (int)ViReturn.InternalFail;
            }

            return returnStatus;
        }

        /// <summary>
        /// Submits a setting.
        /// </summary>
        /// <param name="applicationID">The application Id.</param>
        /// <param name="keyNum">The number of key parameters contained within keyList.</param>
        /// <param name="keyList">The keys.</param>
        /// <param name="settingsValue">The value.</param>
        /// <param name="settingOn">If the setting is on or off.</param>
        /// <returns>
        /// -2147221504 if uninitialized,
        /// -2147213312 for bad parameters, otherwise
        /// 0 for success, or various other error codes.
        /// </returns>
        public static int SubmitSettingDiscrete(string applicationID, int keyNum, string[] keyList, string settingsValue, bool settingOn)
        {
            int returnStatus = (int)ViReturn.NotInitialized;
            try
            {
                Rwlock.AcquireReaderLock(TimeOut);
                IntPtr applicationId = IntPtr.Zero;
                IntPtr[] keys = null;
                // The setting value is a string here, so it gets its own unmanaged buffer, freed
                // in the finally block.
                IntPtr value = IntPtr.Zero;

                try
                {
                    if (null != _submitSettingDiscreteDelegate)
                    {
                        applicationId = StringToIntPtr(applicationID);
                        keys = StringsToIntPtrs(keyList);
                        // A null settingsValue becomes IntPtr.Zero, and the native side receives a
                        // null pointer.
                        value = StringToIntPtr(settingsValue);
                        // settingOn is marshalled with the default for bool parameters, a 4-byte
                        // Win32 BOOL.
                        returnStatus = _submitSettingDiscreteDelegate(applicationId, keyNum, keys, value, settingOn);
                    }
                }
                finally
                {
                    FreeIntPtr(applicationId);

                    FreeIntPtrs(keys);

                    FreeIntPtr(value);

                    Rwlock.ReleaseReaderLock();
                }
            }
            catch (Exception)
            {
                returnStatus = (int)ViReturn.InternalFail;
            }

            return returnStatus;
        }

        /// <summary>
        /// Submits a setting asynchronously.
        /// </summary>
        /// <param name="applicationID">The application Id.</param>
        /// <param name="keyNum">The number of key parameters contained within keyList.</param>
        /// <param name="keyList">The keys.</param>
        /// <param name="settingsValue">The value.</param>
        /// <param name="settingOn">If the setting is on or off.</param>
        /// <returns>
        /// -2147221504 if uninitialized,
        /// -2147213312 for bad parameters, otherwise
        /// 0 for success, or various other error codes.
        /// </returns>
        public static int SubmitSettingDiscreteAsync(string applicationID, int keyNum, string[] keyList, string settingsValue, bool settingOn)
        {
            int returnStatus = (int)ViReturn.NotInitialized;
            try
            {
                Rwlock.AcquireReaderLock(TimeOut);
                IntPtr applicationId = IntPtr.Zero;
                IntPtr[] keys = null;
                IntPtr value = IntPtr.Zero;

                try
                {
                    // This is a mandatory export, so a null here means the library is not
                    // initialized.
                    if (null != _submitSettingDiscreteAsyncDelegate)
                    {
                        applicationId = StringToIntPtr(applicationID);
                        keys = StringsToIntPtrs(keyList);
                        value = StringToIntPtr(settingsValue);
                        returnStatus = _submitSettingDiscreteAsyncDelegate(applicationId, keyNum, keys, value, settingOn);
                    }
                }
                finally
                {
                    FreeIntPtr(applicationId);

                    FreeIntPtrs(keys);

                    FreeIntPtr(value);

                    Rwlock.ReleaseReaderLock();
                }
            }
            catch (Exception)
            {
                returnStatus = (int)ViReturn.InternalFail;
            }

            return returnStatus;
        }

        /// <summary>
        /// Submits a setting.
        /// </summary>
        /// <param name="applicationID">The application Id.</param>
        /// <param name="keyNum">The number of key parameters contained within keyList.</param>
        /// <param name="keyList">The keys.</param>
        /// <param name="settingsValue">The value.</param>
        /// <param name="settingOn">If the setting is on or off.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>
        /// -2147221504 if uninitialized,
        /// -2147213312 for bad parameters, otherwise
        /// 0 for success, or various other error codes.
        /// </returns>
        public static int SubmitSettingDiscreteMAI(string applicationID, int keyNum, string[] keyList, string settingsValue, bool settingOn, int resolutionInSeconds)
        {
            int returnStatus = (int)ViReturn.NotInitialized;
            try
            {
                Rwlock.AcquireReaderLock(TimeOut);
                IntPtr applicationId = IntPtr.Zero;
                IntPtr[] keys = null;
                IntPtr value = IntPtr.Zero;

                try
                {
                    // This is an optional export. When it is missing, the result is NotInitialized
                    // even after a successful Initialize.
                    if (null != _submitSettingDiscreteMAIDelegate)
                    {
                        applicationId = StringToIntPtr(applicationID);
                        keys = StringsToIntPtrs(keyList);
                        value = StringToIntPtr(settingsValue);
                        returnStatus = _submitSettingDiscreteMAIDelegate(applicationId, keyNum, keys, value, settingOn, resolutionInSeconds);
                    }
                }
                finally
                {
                    FreeIntPtr(applicationId);

                    FreeIntPtrs(keys);

                    FreeIntPtr(value);

                    Rwlock.ReleaseReaderLock();
                }
            }
            catch (Exception)
            {
                returnStatus = (int)ViReturn.InternalFail;
            }

            return returnStatus;
        }

        /// <summary>
        /// Submits a setting asynchronously.
        /// </summary>
        /// <param name="applicationID">The application Id.</param>
        /// <param name="keyNum">The number of key parameters contained within keyList.</param>
        /// <param name="keyList">The keys.</param>
        /// <param name="settingsValue">The value.</param>
        /// <param name="settingOn">If the setting is on or off.</param>
        /// <param name="resolutionInSeconds">The duration in seconds.</param>
        /// <returns>
        /// -2147221504 if uninitialized,
        /// -2147213312 for bad parameters, otherwise
        /// 0 for success, or various other error codes.
        /// </returns>
        public static int SubmitSettingDiscreteMAIAsync(string applicationID, int keyNum, string[] keyList, string settingsValue, bool settingOn, int resolutionInSeconds)
        {
            int returnStatus = (int)ViReturn.NotInitialized;
            try
            {
                Rwlock.AcquireReaderLock(TimeOut);
                IntPtr applicationId = IntPtr.Zero;
                IntPtr[] keys = null;
                IntPtr value = IntPtr.Zero;

                try
                {
                    // This is an optional export. When it is missing, the result is NotInitialized
                    // even after a successful Initialize.
                    if (null != _submitSettingDiscreteMAIAsyncDelegate)
                    {
                        applicationId = StringToIntPtr(applicationID);
                        keys = StringsToIntPtrs(keyList);
                        value = StringToIntPtr(settingsValue);
                        returnStatus = _submitSettingDiscreteMAIAsyncDelegate(applicationId, keyNum, keys, value, settingOn, resolutionInSeconds);
                    }
                }
                finally
                {
                    FreeIntPtr(applicationId);

                    FreeIntPtrs(keys);

                    FreeIntPtr(value);

                    Rwlock.ReleaseReaderLock();
                }
            }
            catch (Exception)
            {
                returnStatus = (int)ViReturn.InternalFail;
            }

            return returnStatus;
        }

        /// <summary>
        /// Flushes the queue.
        /// </summary>
        /// <returns>
        /// -2147221504 if uninitialized,
        /// 0 for success, or various other error codes.
        /// </returns>
        public static int FlushQueue()
        {
            // NotInitialized is returned when the FlushQueue export is absent or the library has
            // been finalized.
            int status = (int)ViReturn.NotInitialized;
            try
            {
                Rwlock.AcquireReaderLock(TimeOut);
                try
                {
                    if (null != _flushQueueDelegate)
                    {
                        status = _flushQueueDelegate();
                    }
                }
                finally
                {
                    Rwlock.ReleaseReaderLock();
                }
            }
            catch (ApplicationException)
            {
                status = (int)ViReturn.InternalFail;
            }

            return status;
        }

        /// <summary>
        /// Triggers an upload.
        /// </summary>
        public static void TriggerUpload()
        {
            try
            {
                Rwlock.AcquireReaderLock(TimeOut);
                try
                {
                    // When the export is missing or the library has been finalized, the call
                    // silently does nothing, and there is no status to report.
                    if (null != _triggerUploadDelegate)
                    {
                        _triggerUploadDelegate();
                    }
                }
                finally
                {
                    Rwlock.ReleaseReaderLock();
                }
            }
            catch (ApplicationException)
            {
                // ignore application exceptions, nothing we can do if this fails
            }
        }

        /// <summary>
        /// Does a PELVOVAN Care data upload.
        /// </summary>
        /// <param name="applicationId">The application Id.</param>
        /// <param name="path">The path to the file.</param>
        /// <param name="uri">The URI to upload to.</param>
        /// <param name="userAgent">The value of the Http(s) User-Agent parameter.</param>
        /// <param name="userName">The username for the Http(s) upload.</param>
        /// <param name="password">The password for the Http(s) upload.</param>
        /// <returns>
        /// 0 for success, -2147221504 if uninitialized, otherwise an error code.
        /// </returns>
        public static int PELVOVANCareIntelUpload(string applicationId, string path, string uri, string userAgent, string userName, string password)
        {
            int returnStatus = (int)ViReturn.NotInitialized;
            try
            {
                // Reader lock: an upload can run alongside submissions but never during Initialize
                // or Finalize.
                Rwlock.AcquireReaderLock(TimeOut);
                IntPtr appId = IntPtr.Zero;
                IntPtr filePath = IntPtr.Zero;
                IntPtr remoteUrl = IntPtr.Zero;
                IntPtr httpUserAgent = IntPtr.Zero;
                IntPtr httpUsername = IntPtr.Zero;
                IntPtr httpPassword = IntPtr.Zero;

                try
                {
                    if (null != _pelvovanCareIntelUploadDelegate)
                    {
                        // All six strings are copied to unmanaged UTF-16 buffers. Any of them may
                        // be null, which is passed as a null pointer.
                        appId = StringToIntPtr(applicationId);
                        filePath = StringToIntPtr(path);
                        remoteUrl = StringToIntPtr(uri);
                        httpUserAgent = StringToIntPtr(userAgent);
                        httpUsername = StringToIntPtr(userName);
                        httpPassword = StringToIntPtr(password);
                        returnStatus = _pelvovanCareIntelUploadDelegate(appId, filePath, remoteUrl, httpUserAgent, httpUsername, httpPassword);
                    }
                }
                finally
                {
                    // Each buffer is freed after the export returns, whether or not it was
                    // allocated. FreeHGlobal ignores IntPtr.Zero.
                    FreeIntPtr(appId);

                    FreeIntPtr(filePath);

                    FreeIntPtr(remoteUrl);

                    FreeIntPtr(httpUserAgent);

                    FreeIntPtr(httpUsername);

                    FreeIntPtr(httpPassword);

                    Rwlock.ReleaseReaderLock();
                }
            }
            catch (Exception)
            {
                returnStatus = (int)ViReturn.InternalFail;
            }

            return returnStatus;
        }

        /// <summary>
        /// Every export uses the C calling convention. Declaring a different convention unbalances
        /// the stack on a 32-bit process.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SubmitStatDelegate(
            IntPtr applicationID, 
            int keyNum, 
            IntPtr[] keyList, 
            uint aggregationType, 
            int resolutionInSeconds, 
            SystemTime beginTime, 
            SystemTime endTime, 
            int value);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SubmitStatAsyncDelegate(
            IntPtr applicationID, 
            int keyNum, 
            IntPtr[] keyList, 
            uint aggregationType, 
            int resolutionInSeconds, 
            SystemTime beginTime, 
            SystemTime endTime, 
            int value);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SubmitEventDelegate(IntPtr applicationID, int keyNum, IntPtr[] keyList);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SubmitEventAsyncDelegate(IntPtr applicationID, int keyNum, IntPtr[] keyList);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SubmitEventMAIDelegate(IntPtr applicationID, int keyNum, IntPtr[] keyList, int resolutionInSeconds);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SubmitEventMAIAsyncDelegate(IntPtr applicationID, int keyNum, IntPtr[] keyList, int resolutionInSeconds);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SubmitSettingDelegate(IntPtr applicationID, int keyNum, IntPtr[] keyList, int value);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SubmitSettingAsyncDelegate(IntPtr applicationID, int keyNum, IntPtr[] keyList, int value);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SubmitSettingMAIDelegate(IntPtr applicationID, int keyNum, IntPtr[] keyList, int value, int resolutionInSeconds);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SubmitSettingMAIAsyncDelegate(IntPtr applicationID, int keyNum, IntPtr[] keyList, int value, int resolutionInSeconds);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SubmitSettingDiscreteDelegate(IntPtr applicationID, int keyNum, IntPtr[] keyList, IntPtr settingsValue, bool settingOn);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SubmitSettingDiscreteAsyncDelegate(IntPtr applicationID, int keyNum, IntPtr[] keyList, IntPtr settingsValue, bool settingOn);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SubmitSettingDiscreteMAIDelegate(IntPtr applicationID, int keyNum, IntPtr[] keyList, IntPtr settingsValue, bool settingOn, int resolutionInSeconds);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SubmitSettingDiscreteMAIAsyncDelegate(IntPtr applicationID, int keyNum, IntPtr[] keyList, IntPtr settingsValue, bool settingOn, int resolutionInSeconds);

        /// <summary>
        /// WaitForTermination is mandatory because Finalize falls back to it when the DLL has no
        /// Finalize export.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int WaitForTerminationDelegate(uint timeoutInMs);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int InitializeDelegate(IntPtr appId);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int FinalizeDelegate(IntPtr appId, uint timeoutInms);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int FlushQueueDelegate();

        /// <summary>
        /// This export returns nothing, so TriggerUpload has no status to report.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void TriggerUploadDelegate();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int PELVOVANCareIntelUploadDelegate(IntPtr applicationID, IntPtr path, IntPtr uri, IntPtr userAgent, IntPtr username, IntPtr password);

        /// <summary>
        /// The layout matches the Win32 SYSTEMTIME structure: eight 16-bit fields at 2-byte
        /// offsets, 16 bytes in total. It is passed by value to SubmitStat, so the offsets must not
        /// change.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 16)]
        public struct SystemTime
        {
            [FieldOffset(0)]
            public ushort Year;

            [FieldOffset(2)]
            public ushort Month;

            [FieldOffset(4)]
            public ushort DayOfWeek;

            [FieldOffset(6)]
            public ushort Day;

            [FieldOffset(8)]
            public ushort Hour;

            [FieldOffset(10)]
            public ushort Minute;

            [FieldOffset(12)]
            public ushort Second;

            [FieldOffset(14)]
            public ushort Milliseconds;

            /// <summary>
            /// The stored fields are always UTC. DayOfWeek is the .NET enum value, where Sunday is
            /// 0, which matches the SYSTEMTIME convention.
            /// </summary>
            public SystemTime(DateTime dateTime)
            {
                // ToUniversalTime treats a DateTime of Unspecified kind as local time. For
                // example, 09:00 local time on a UTC+9 machine is stored as 00:00 the same day.
                dateTime = dateTime.ToUniversalTime();
                this.Year = (ushort)dateTime.Year;
                this.Month = (ushort)dateTime.Month;
                this.DayOfWeek = (ushort)dateTime.DayOfWeek;
                this.Day = (ushort)dateTime.Day;
                this.Hour = (ushort)dateTime.Hour;
                this.Minute = (ushort)dateTime.Minute;
                this.Second = (ushort)dateTime.Second;
                this.Milliseconds = (ushort)dateTime.Millisecond;
            }

            /// <summary>
            /// new DateTime(ticks) has Unspecified kind, so the ticks are read as local time and
            /// shifted to UTC by the constructor.
            /// </summary>
            public static implicit operator SystemTime(long ticks)
            {
                return new SystemTime(new DateTime(ticks));
            }
        }

        /// <summary>
        /// This one lock guards all of the static delegate, flag, DllInvoke and reference-count
        /// state. Init and Finalize take it as writers, and every other call takes it as a reader.
        /// </summary>
        private static readonly ReaderWriterLock Rwlock = new ReaderWriterLock();
        /// <summary>
        /// The timeout is in milliseconds and applies to each lock acquisition. A timeout surfaces
        /// as ApplicationException.
        /// </summary>
        private const int TimeOut = 10000;

        private static SubmitStatDelegate _submitStatDelegate;

        private static SubmitStatAsyncDelegate _submitStatAsyncDelegate;

        private static SubmitEventDelegate _submitEventDelegate;

        private static SubmitEventAsyncDelegate _submitEventAsyncDelegate;

        private static SubmitEventMAIDelegate _submitEventMAIDelegate;

        private static SubmitEventMAIAsyncDelegate _submitEventMAIAsyncDelegate;

        private static SubmitSettingDelegate _submitSettingDelegate;

        private static SubmitSettingAsyncDelegate _submitSettingAsyncDelegate;

        private static SubmitSettingMAIDelegate _submitSettingMAIDelegate;

        private static SubmitSettingMAIAsyncDelegate _submitSettingMAIAsyncDelegate;

        private static SubmitSettingDiscreteDelegate _submitSettingDiscreteDelegate;

        private static SubmitSettingDiscreteAsyncDelegate _submitSettingDiscreteAsyncDelegate;

        private static SubmitSettingDiscreteMAIDelegate _submitSettingDiscreteMAIDelegate;

        private static SubmitSettingDiscreteMAIAsyncDelegate _submitSettingDiscreteMAIAsyncDelegate;

        private static WaitForTerminationDelegate _waitForTerminationDelegate;
        private static InitializeDelegate _initializeDelegate;
        private static FinalizeDelegate _finalizeDelegate;
        private static FlushQueueDelegate _flushQueueDelegate;
        private static TriggerUploadDelegate _triggerUploadDelegate;
        private static PELVOVANCareIntelUploadDelegate _pelvovanCareIntelUploadDelegate;

        /// <summary>
        /// This flag is true between a successful binding in Initialize and the Finalize that
        /// brings _refCount to zero.
        /// </summary>
        private static bool _initialSuccess;
        private static DllInvoke _dllInvoke;
        /// <summary>
        /// The count is changed only under the writer lock. It counts the Initialize calls made
        /// while the flag was set.
        /// </summary>
        private static int _refCount;

        // ReSharper disable InconsistentNaming
        private const string DataCollectControl = @"SOFTWARE\Sony Corporation\PELVOVAN Improvement";
        /// <summary>
        /// The value is compared through ToString to "1". A missing value makes ToString throw, and
        /// the catch in IsEnabled maps that to false.
        /// </summary>
        private const string Enable = "CollectData";

        /// <summary>
        /// Converts a string to an intptr.
        /// </summary>
        /// <param name="sourceString">Source string.</param>
        /// <returns>The corresponding Intptr.</returns>
        private static IntPtr StringToIntPtr(string sourceString)
        {
            // The string is copied to a UTF-16 buffer allocated with AllocHGlobal, and the caller
            // must free it with FreeIntPtr. A null string returns IntPtr.Zero.
            return Marshal.StringToHGlobalUni(sourceString);
        }

        /// <summary>
        /// Frees the ptr.
        /// </summary>
        /// <param name="ptr">The IntPtr.</param>
        private static void FreeIntPtr(IntPtr ptr)
        {
            // FreeHGlobal accepts IntPtr.Zero, so callers free unconditionally in their finally
            // blocks.
            Marshal.FreeHGlobal(ptr);
        }

        /// <summary>
        /// Strings to an array of Intptr's.
        /// </summary>
        /// <param name="strings">The strings.</param>
        /// <returns>The corresponding array of IntPtr's</returns>
        private static IntPtr[] StringsToIntPtrs(IList<string> strings)
        {
            // A null list is returned as a null array, which the interop layer passes as a null
            // pointer. This is used by the overloads that take no keys.
            if (null == strings)
            {
                return null;
            }

            var p = new IntPtr[strings.Count];
            for (var i = 0; i < p.Length; ++i)
            {
                // Each element gets its own buffer, and null elements become IntPtr.Zero.
                // FreeIntPtrs must be used to release all of them.
                p[i] = Marshal.StringToHGlobalUni(strings[i]);
            }

            return p;
        }

        /// <summary>
        /// Frees the IntPtrs.
        /// </summary>
        /// <param name="ptrs">The pointers.</param>
        private static void FreeIntPtrs(IEnumerable<IntPtr> ptrs)
        {
            if (null == ptrs)
            {
                return;
            }

            // Every pointer is freed, including zero entries, for which FreeHGlobal does nothing.
            var intPtrs = new List<IntPtr>(ptrs);
            intPtrs.ForEach(Marshal.FreeHGlobal);
        }

        private static bool AllItemsSet(List<object> delegates)
        {
            // The result is true only if no delegate in the list is null. An empty list also gives
            // true.
            return delegates.FindIndex(e => e == null) == -1;
        }
    }
}
