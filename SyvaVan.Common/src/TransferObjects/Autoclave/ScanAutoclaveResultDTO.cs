/*
 * Returns the outcome of a scan: a status, the matched autoclave or trolley header, and
 * information or warning text.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Autoclave
{
    public sealed class ScanAutoclaveResultDTO : TransferObject
    {
        public ScanStatusEnum Status { get; set; }
        public AutoclaveHeaderDTO Autoclave { get; set; }
        public AutoclaveTrolleyHeaderDTO AutoclaveTrolley { get; set; }
        public string Information { get; set; }
        public string Warning { get; set; }
    }
}
