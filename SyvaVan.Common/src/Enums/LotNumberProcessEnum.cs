namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// NotSet = 0 is the value held until a lot number process is assigned.
    /// </summary>
    public enum LotNumberProcessEnum
    {
        /// <summary>
        /// Value for temporarily not set
        /// </summary>
        NotSet = 0,

        /// <summary>
        /// Signifies generation and/or validation by hand wash station
        /// </summary>
        ManualWash = 1,

        /// <summary>
        /// Signifies generation and/or validation by endoscope process
        /// </summary>
        ScopeCheck = 2,

        /// <summary>
        /// Signifies generation and/or validation by ultrasonic
        /// </summary>
        Ultrasonic = 3,

        /// <summary>
        /// Signifies completion by standard wash method during assembly
        /// </summary>
        Standard = 4,

        // Members the client's screens of other versions name.
        NvalneNixable = 5
    }
}
