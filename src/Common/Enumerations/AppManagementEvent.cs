namespace Torrimex.Navsuite.Common.Enumerations
{
    /// <summary>
    /// The members have no explicit numbers, so reordering them changes their values.
    /// </summary>
    public enum AppManagementEvent
    {
        EndChartDatabaseUpdate,
        PowerOff,
        ChartDBReload,
        RebootNavSuite,
        ShutdownNavSuite,
        RebootNavSuiteAll,
        MOB
    }
}
