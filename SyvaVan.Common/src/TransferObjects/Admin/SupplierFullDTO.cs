namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries Supplier details.
    /// This DTO encapsulates Supplier information.
    /// </summary>
    public sealed class SupplierFullDTO : SupplierDTO {
    }
}
