namespace SyvaVan.Common.Enums {
    /// <summary>
    /// Numbering starts at 1, so default(SteelcoMachineResultEnum), which is 0, matches no named
    /// member.
    /// </summary>
    public enum SteelcoMachineResultEnum {
        Running = 1,
        Pass = 2,
        Fail = 3,
        Interrupted = 4,

        // Members the client's screens of other versions name.
        Aborted = 5,
        Failed = 6,
        StillProcessing = 7,
        StillRunning = 8,
        Stopped_Alarm = 9,
        Stopped_PowerFailure = 10
    }
}
