using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Admin
{
    /// <summary>
    /// One pack item group import: the rows read from the CSV file.
    /// </summary>
    public sealed class PackItemGroupImportDTO : TransferObject
    {
        public IList<PackItemGroupImportDataLineDTO> Data { get; set; }
    }
}
