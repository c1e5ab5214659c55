/*
 * Plain settable implementation of IMetricEntry, built with object initializers.
 */
using System;
using System.Collections.Generic;

namespace UploadToVI.Metrics
{
    /// <summary>   A metric entry with settable fields; ExtensionKeys starts empty.   </summary>
    public class BaseMetricEntry : IMetricEntry
    {
        public string ApplicationID { get; set; }
        public string Area { get; set; }
        public string Function { get; set; }
        public string Action { get; set; }
        public string Result { get; set; }
        public Exception Exception { get; set; }
        /// <summary>
        /// A collection initializer such as ExtensionKeys = { "a" } calls Add on the existing list,
        /// so the list must be created before the initializer runs.
        /// </summary>
        public List<string> ExtensionKeys { get; set; } = new List<string>();
        public AggregationType AggregationType { get; set; }
        public long StartTicks { get; set; }
        public long? EndTicks { get; set; }
        public int? Value { get; set; }
    }
}
