/*
 * Declares what the transport pack scan screen binds to, as an add/edit view model of a
 * DespatchTransportTrolleyDTO. It exposes commands to locate a pack and run a scan, the scanned
 * code, the last scan result, a total quantity and scan focus. It also exposes the chosen transfer
 * point's name and interaction requests for picking a transfer point and showing a large
 * notification.
 */
using System.Windows.Input;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    /// <summary>
    /// Scans packs onto a trolley of a transport route.
    /// </summary>
    public interface IDespatchTransportPackViewModel : IAddEditViewModel<DespatchTransportTrolleyDTO>
    {
        ICommand LocatePack { get; }
        ICommand DoScan { get; }
        string ScannedCode { get; set; }
        ScanPackDespatchIssueDTO LastScanResult { get; }
        int TotalQuantity { get; }
        bool IsScanFocused { get; }
        string SelectedTransferPointName { get; }
        IInteractionRequest SelectTransferPoint { get; }
        IInteractionRequest LargeNotificationView { get; }
    }
}
