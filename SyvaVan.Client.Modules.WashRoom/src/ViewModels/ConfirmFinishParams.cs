namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// Parameters to hold incremental status data of the finish items process
    /// </summary>
    public sealed class ConfirmFinishParams
    {
        /// <summary>
        /// Gets or sets the reason for the confirmation.
        /// </summary>
        /// <value>
        /// The reason.
        /// </value>
        public string Reason { get; set; }

        /// <summary>
        /// Gets or sets the label1 text.
        /// </summary>
        /// <value>
        /// The label1 text.
        /// </value>
        public string Label1Text { get; set; }

        /// <summary>
        /// Gets or sets the label2 text.
        /// </summary>
        /// <value>
        /// The label2 text.
        /// </value>
        public string Label2Text { get; set; }
    }
}
