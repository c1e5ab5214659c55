/*
 * Read-only contract for one metric entry; EndTicks and Value are nullable, so an entry may carry
 * no end time or no value.
 */
using System;
using System.Collections.Generic;

namespace UploadToVI.Metrics
{
    /// <summary>   One metric entry handed to MetricsLog.   </summary>
    public interface IMetricEntry
    {
        string ApplicationID { get; }
        string Area { get; }
        string Function { get; }
        string Action { get; }
        string Result { get; }
        Exception Exception { get; }
        List<string> ExtensionKeys { get; }
        AggregationType AggregationType { get; }
        long StartTicks { get; }
        long? EndTicks { get; }
        int? Value { get; }
    }
}
