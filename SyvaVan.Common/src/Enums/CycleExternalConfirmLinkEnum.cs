namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Used for indicating automatic confirmation pass or fail from the IPR software when an IPR cycle is run
    /// Would be drawn on the charting print left hand side
    /// </summary>
    public enum CycleExternalConfirmLinkEnum
    {
        /// <summary>
        /// Default manual confirm state
        /// </summary>
        NotSet = 0,

        /// <summary>
        /// Automatically confirm cycle as acceptable
        /// </summary>
        Accepted = 1,

        /// <summary>
        /// Cycle was accepted but the IPR machine indicated a notification of possible concern
        /// </summary>
        ProvisionalAccepted = 2,

        /// <summary>
        /// Cycle was declined due to notification of the IPR machine indicating a concern
        /// </summary>
        Declined = 3,

        /// <summary>
        /// Cycle was declined but the IPR machine indicated a notification of possible concern
        /// </summary>
        ProvisionalDeclined = 4,

        // Members the client's screens of other versions name.
        ConfirmProvisional = 5,
        Link = 6,
        ManualIgnore = 7,
        Normal = 8,
        RejectProvisional = 9,
        Remove = 10,
        RemovePrevious = 11,
        RemoveProvisional = 12,
        UserCancel = 13,
        UserCancelProvisional = 14,
        UserConfirm = 15,
        UserConfirmProvisional = 16
    }
}
