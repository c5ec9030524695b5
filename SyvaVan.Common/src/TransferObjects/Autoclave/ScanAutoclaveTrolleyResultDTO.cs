/*
 * Returns the outcome of a trolley scan: a status, the matched trolley header, and information or
 * warning text.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Autoclave
{
    public sealed class ScanAutoclaveTrolleyResultDTO : TransferObject
    {
        public ScanStatusEnum Status { get; set; }
        public AutoclaveTrolleyHeaderDTO AutoclaveTrolley { get; set; }
        public string Information { get; set; }
        public string Warning { get; set; }
    }
}
