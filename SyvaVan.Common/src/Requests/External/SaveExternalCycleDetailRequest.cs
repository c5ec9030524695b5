using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.External
{
    /// <summary>
    /// Saves an external cycle detail record for the external system named here.
    /// </summary>
    public sealed class SaveExternalCycleDetailRequest : SaveEntityRequest<CycleExternalDetailDTO>
    {
        /// <summary>
        /// External system for the cycle
        /// </summary>
        public LookupNameEnum ExternalSystem { get; set; }
    }
}
