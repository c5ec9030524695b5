/*
 * Looks up the packs on a scanned delivery note so they can be forwarded, and hands the accepted
 * ones back to whoever opened this view. On navigation it reads the reference from the "Notes"
 * parameter and the workstation from the region context. It then dispatches a lookup that also
 * carries the workstation's transfer point id. A failed lookup shows the reason and goes back. A
 * successful one fills Packs with valid entries first, then failed ones, and sets whether Receive
 * is offered. ReceiveAll publishes the valid packs on DeliveryNoteTransferSelectionEvent, and
 * cancelling publishes null on the same event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;

using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;

using SyvaVan.Client.Modules.Transfer.Events;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Transfer;
using SyvaVan.Common.Responses.Transfer;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Transfer;


namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    /// <summary>
    /// Prism removes this view from its region when navigation leaves it, because KeepAlive is
    /// false.
    /// </summary>
    [Export(typeof(IConfirmDeliveryNoteForwardViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ConfirmDeliveryNoteForwardViewModel : NavigationAwareViewModel, IConfirmDeliveryNoteForwardViewModel
    {
        private readonly ObservableCollection<PackViewModel> _packs;
        private readonly ILookupsDataService _dataService;
        private DelegateCommand _receiveCommand;
        private TransferWorkstationDTO _transferWorkstation;
        private bool _showReceiveButton;
        private string _deliveryNoteScanText;
        /// <summary>
        /// Holds the last successful lookup result; ReceiveAll reads its ReferenceCode, so a lookup
        /// must have succeeded before that command runs.
        /// </summary>
        private ScanPackTransferTransferListDTO _scannedResult;

        [ImportingConstructor]
        public ConfirmDeliveryNoteForwardViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            _packs = new ObservableCollection<PackViewModel>();
            _receiveCommand = new DelegateCommand(ReceiveAll);
        }

        public DelegateCommand ReceiveCommand => _receiveCommand;

        /// <summary>
        /// Wraps either a valid pack or a failed pack; the constructor used decides which field is
        /// set, and each display property reads whichever one is non-null.
        /// </summary>
        public sealed class PackViewModel : NotificationObject
        {
            private readonly ScanPackTransferTransferDTO _validPack;
            private readonly PackBasicInfoDTO _failedPack;
            private readonly ScanStatusEnum _result;

            public PackViewModel(ScanPackTransferTransferDTO model)
            {
                _validPack = model;
                _failedPack = null;
                _result = model.Status;
            }

            public PackViewModel(PackBasicInfoDTO model)
            {
                _failedPack = model;
                _validPack = null;
            }

            public ScanPackTransferTransferDTO ValidPack => _validPack;
            public PackBasicInfoDTO FailedPack => _failedPack;

            public bool IsValid
            {
                get { return _validPack != null; }
            }

            public string SendToLocation => _validPack == null ? _failedPack.SendToTransferPoint : _validPack.SendToTransferPoint;
            /// <summary>
            /// Valid packs keep their item details in a nested Pack object, while failed packs
            /// carry them directly, so every property has two paths.
            /// </summary>
            public string PackItemType => _validPack == null ? _failedPack.PackItemType : _validPack.Pack.PackItemType;
            public string UniqueCode => _validPack == null ? _failedPack.UniqueCode : _validPack.Pack.UniqueCode;
            public string UserCode => _validPack == null ? _failedPack.UserCode : _validPack.Pack.UserCode;
            public string GIAI => _validPack == null ? _failedPack.GIAI : _validPack.Pack.GIAI;
            public string Description => _validPack == null ? _failedPack.Description : _validPack.Pack.Description;
            public int Quantity => _validPack == null ? _failedPack.Quantity : _validPack.Pack.Quantity;
            /// <summary>
            /// A failed pack yields its Comment; a valid pack with status WarningScanned and
            /// Information "low" yields "Warning: low"; a valid pack with any other status yields
            /// an empty string.
            /// </summary>
            public string Information => _failedPack == null && _validPack == null ? string.Empty : _failedPack != null ? _failedPack.Comment : _result == ScanStatusEnum.WarningScanned ? "Warning: " + _validPack.Information : string.Empty;
            public ScanStatusEnum Result => _result;
        }

        public string Title => "Forward Items";

        public ObservableCollection<PackViewModel> Packs => _packs;

        public bool ShowReceiveButton
        {
            get { return _showReceiveButton; }
        }

        /// <summary>
        /// Only valid packs are sent, in list order, with the delivery note's reference code, so
        /// failed rows never reach the subscriber; the view then navigates back.
        /// </summary>
        public void ReceiveAll()
        {
            List<ScanPackTransferTransferDTO> validPacks = _packs.Where(x => x.ValidPack != null).Select(x => x.ValidPack).ToList();
            ScanPackTransferTransferListDTO results = new ScanPackTransferTransferListDTO { PacksToAdd = validPacks, ReferenceCode = _scannedResult.ReferenceCode };
            EventAggregator.GetEvent<DeliveryNoteTransferSelectionEvent>().Publish(results);
            GoBack();
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _packs.Clear();
            base.OnNavigatedToView(navigationContext, callback);
            // The "Notes" navigation parameter carries the scanned delivery note reference that
            // becomes the lookup's ReferenceCode.
            _deliveryNoteScanText = navigationContext.Parameters["Notes"];
            _transferWorkstation = GetDataFromRegionContext<TransferWorkstationDTO>();
            GetDeliverNoteDetails();
        }

        protected void GetDeliverNoteDetails()
        {
            DataService.DispatchRequest(new GetPacksForTransferTransferByInvoiceRequest { ReferenceCode = _deliveryNoteScanText, WorkstationTransferPointId = AuthorizationService.WorkstationTransferPointId.Value },
                (TransferTransferScannedInvoiceResponse response) =>
                {
                    // On failure the reason is shown and the view goes back without publishing a
                    // pack list.
                    if (response.IsSuccess == false)
                    {
                        RaiseNotificationRequest("Reference Check Failed", response.FailureReason);
                        GoBack();
                    }
                    else
                    {
                        _scannedResult = response.Results;
                        ShowResults(response.Results);
                    }
                });
        }

        private void ShowResults(ScanPackTransferTransferListDTO result)
        {
            _packs.Clear();
            foreach (var validPack in result.PacksToAdd)
            {
                _packs.Add(new PackViewModel(validPack));
            }

            foreach (var failedPack in result.FailedPacks)
            {
                _packs.Add(new PackViewModel(failedPack));
            }


            // Receive is offered only when at least one valid pack exists; a note whose packs all
            // failed still lists them but shows no button.
            if(_packs != null && _packs.Any(x => x.ValidPack != null))
            {
                _showReceiveButton = true;
            } 
            else
            {
                _showReceiveButton = false;
            }

                // ShowReceiveButton is a plain getter with no notification of its own, so the
                // change must be raised here for the binding to refresh.
                RaisePropertyChanged(() => ShowReceiveButton);
        }

        protected override void OnCancelButtonSelected()
        {
            // Subscribers receive null on cancel, which separates it from a published pack list,
            // before the base cancel handling runs.
            EventAggregator.GetEvent<DeliveryNoteTransferSelectionEvent>().Publish(null);
            base.OnCancelButtonSelected();
        }

    }
}
