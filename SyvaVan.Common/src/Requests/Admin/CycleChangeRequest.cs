using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Fetches the cycle numbers of the machine named in CycleChange.
    /// </summary>
    public sealed class CycleChangeRequest : CustomRequest
    {
        public CycleChangeDTO CycleChange { get; set; }
    }
}
