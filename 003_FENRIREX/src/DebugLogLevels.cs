namespace FENRIREX
{
    /// <summary>
    /// FENRIREXDebug compares levels by declared order: each level logs everything the ones
    /// before it log.
    /// </summary>
    public enum DebugLogLevels
    {
        CriticalErrorLogsOnly,
        NormalLogs,
        Verbose,
    }
}
