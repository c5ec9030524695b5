namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Used for automatic cycle external linking between Mercury and other software
    /// e.g can be used for IPR and automatic machine load and unloads
    /// The value can be used to match up the external software input files for processing a specific 
    /// type of cycle
    /// </summary>
    public enum CycleExternalLinkEnum
    {
        /// <summary>
        /// Default value for manual entry of external link
        /// </summary>
        NotSet = 0,

        /// <summary>
        /// Automatic machine load link 
        /// </summary>
        MachineLoad = 1,

        /// <summary>
        /// Automatic machine unload link
        /// </summary>
        MachineUnload = 2,

        /// <summary>
        /// For all Machine OEM software setting the start of the extra process e.g IPR
        /// </summary>
        ExtraProcessStart = 3,

        /// <summary>
        /// For all machine OEM software net the end of the extra process e.g IPR
        /// </summary>
        ExtraProcessEnd = 4,

        /// <summary>
        /// Background job that runs on the customer server
        /// </summary>
        Background = 5,

        // Members the client's screens of other versions name.
        EProcessEnd = 6,
        EProcessStart = 7,
        LinkMad = 8,
        Load = 9
    }
}
