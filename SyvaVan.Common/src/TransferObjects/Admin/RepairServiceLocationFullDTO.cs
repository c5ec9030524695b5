using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries RepairServiceLocation details.
    /// This DTO encapsulates RepairServiceLocation information.
    /// </summary>
    public sealed class RepairServiceLocationFullDTO : RepairServiceLocationDTO {
    }
}
