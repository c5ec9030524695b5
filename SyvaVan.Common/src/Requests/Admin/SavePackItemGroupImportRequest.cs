using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Saves the rows of a pack item group import; one-way, as the import runs as a background
    /// process.
    /// </summary>
    public sealed class SavePackItemGroupImportRequest : OneWayCustomRequest
    {
        public PackItemGroupImportDTO RequestDTO { get; set; }
    }
}
