namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// This enum is used to assist in the display of automatic pass or fail returns from the IPR machine
    /// </summary>
    public enum IprMachineResultEnum
    {
        /// <summary>
        /// Automatic machine fail
        /// </summary>
        Fail = 0,

        /// <summary>
        /// Automatic machine pass
        /// </summary>
        Pass = 1,

        /// <summary>
        /// Note to indicate setting has not been set
        /// </summary>
        NotSet = 2,

        // Members the client's screens of other versions name.
        Failed = 3,
        Passed = 4,
        Success = 5
    }
}
