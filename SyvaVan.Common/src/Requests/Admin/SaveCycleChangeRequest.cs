using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Saves a change to the cycle numbers of a machine.
    /// </summary>
    public sealed class SaveCycleChangeRequest : CustomRequest
    {
        public CycleChangeDTO CycleChange { get; set; }
    }
}
