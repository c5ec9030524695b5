/*
 * Derives from EntityResponse typed to ScanPackIAPMultiLabelDTO, with no members of its own.
 */
namespace SyvaVan.Common.Responses.IAP
{
    using SyvaVan.Common.TransferObjects.Inventory;
    using SyvaVan.Common.TransferObjects.IAP;

    public sealed class IAPMultiLabelScanPackResponse : EntityResponse<ScanPackIAPMultiLabelDTO>
    {
    }
}
