namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// This enum is used to assist in running or held states for IPR machine cycles
    /// </summary>
    public enum IprMachineStatusEnum
    {
        /// <summary>
        /// Cycle is complete and not in a held state
        /// </summary>
        Running = 0,

        /// <summary>
        /// Cycles is complete but not yet applied pass or fail
        /// </summary>
        Stopped = 1,

        // Members the client's screens of other versions name.
        Completed = 2,
        Finished = 3,
        StillProcessing = 4,
        StillRunning = 5
    }
}
