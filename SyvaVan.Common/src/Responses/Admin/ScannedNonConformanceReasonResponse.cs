/*
 * Response wrapping one ScanNonConformanceReasonResultDTO as ScanReasonResult, which stays null
 * unless it is assigned.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class ScannedNonConformanceReasonResponse : CustomResponse
    {
        public ScanNonConformanceReasonResultDTO ScanReasonResult { get; set; }
    }
}
