namespace UploadToVI.Metrics
{
    /// <summary>   How a metric entry is aggregated; None marks an event.   </summary>
    public enum AggregationType
    {
        None,
        Sum,
        Max,
        Min,
    }
}
