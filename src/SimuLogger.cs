namespace SimuLogger
{
    /// <summary>
    /// The simulator's logger, which files may take as their Debug (using Debug = SimuLogger.Debug).
    /// The sources only alias it and log through nothing of it.
    /// </summary>
    public static class Debug
    {
    }
}
