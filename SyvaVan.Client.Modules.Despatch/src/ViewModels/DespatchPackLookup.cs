using Microsoft.Practices.Prism.Events;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    // The pack lookup of each despatch scan screen: the locate button opens the cross-module
    // ScanPackLookUpView in the popup region, and the pack picked there comes back through the
    // screen's own SetSelected...ScannedCode handler, which scans it as a lookup code.

    public partial class DespatchCreditPackViewModel
    {
        private void LocateScanPacks()
        {
            // Subscribed before the popup opens so the result cannot be missed; the handler drops
            // the subscription.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(SetSelectedScannedCode);
            NavigateToView("PopupRegion", "ScanPackLookUpView", null, new ScanPackLookUpFilterDTO());
        }
    }

    public partial class DespatchIssueViewModel
    {
        private void LocateScanPacks()
        {
            // Subscribed before the popup opens so the result cannot be missed; the handler drops
            // the subscription.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(SetSelectedScannedCode);
            NavigateToView("PopupRegion", "ScanPackLookUpView", null, new ScanPackLookUpFilterDTO());
        }
    }

    public partial class DespatchReceivePackViewModel
    {
        private void LocateScanPacks()
        {
            // Subscribed before the popup opens so the result cannot be missed; the handler drops
            // the subscription.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(SetSelectedScannedCode);
            NavigateToView("PopupRegion", "ScanPackLookUpView", null, new ScanPackLookUpFilterDTO());
        }
    }

    public partial class DespatchTransferLocationViewModel
    {
        private void LocateScanPacks()
        {
            // Subscribed before the popup opens so the result cannot be missed; the handler drops
            // the subscription.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(SetSelectedScannedCode);
            NavigateToView("PopupRegion", "ScanPackLookUpView", null, new ScanPackLookUpFilterDTO());
        }
    }

    public partial class DespatchTransportPackViewModel
    {
        private void LocateScanPacks()
        {
            // Subscribed before the popup opens so the result cannot be missed; the handler drops
            // the subscription.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(SetSelectedScannedCode);
            NavigateToView("PopupRegion", "ScanPackLookUpView", null, new ScanPackLookUpFilterDTO());
        }
    }

    public partial class DespatchTransportRouteViewModel
    {
        private void LocateScanPacks()
        {
            // Subscribed before the popup opens so the result cannot be missed; the handler drops
            // the subscription.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(SetSelectedPackScannedCode);
            NavigateToView("PopupRegion", "ScanPackLookUpView", null, new ScanPackLookUpFilterDTO());
        }
    }

    public partial class DespatchTrolleyLoadViewModel
    {
        private void LocateScanPacks()
        {
            // Subscribed before the popup opens so the result cannot be missed; the handler drops
            // the subscription.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(SetSelectedScannedCode);
            NavigateToView("PopupRegion", "ScanPackLookUpView", null, new ScanPackLookUpFilterDTO());
        }
    }
}
