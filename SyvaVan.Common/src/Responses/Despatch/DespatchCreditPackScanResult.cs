/*
 * Unsealed CustomResponse carrying a ScanPackResultDTO and a PackIsOffSite flag, false unless set.
 */
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Responses.Despatch
{
    public class DespatchCreditPackScanResult : CustomResponse
    {
        public ScanPackResultDTO ScanPackResult { get; set; }
        
        public bool PackIsOffSite { get; set; }
    }
}
