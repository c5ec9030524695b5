using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to Add/Edit an additional machine note
    /// </summary>
    public sealed class AdditionalMachineNoteRequest : CustomRequest
    {
        #region Properties

        /// <summary>
        /// Additional machine note Details
        /// </summary>
        public MachineCycleNotesHistoryDTO Entity { get; set; }

        #endregion Properties
    }
}
