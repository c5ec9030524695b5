/*
 * Looks up the packs on a scanned delivery note for receiving and compares each valid pack's
 * destination with this workstation's transfer point. On navigation it reads the reference from
 * the "Notes" parameter and the workstation from the region context. It then dispatches a lookup
 * that sends only the reference. A failed lookup shows the reason and goes back. A successful one
 * fills Packs, valid entries first, warns when some or all packs are addressed elsewhere, and
 * refreshes three computed button flags. ReceiveAll or ReceiveForCurrentLocation publishes a pack
 * list on DeliveryNoteSelectionEvent, and cancelling publishes null.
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
    [Export(typeof(IConfirmDeliveryNoteReceiveViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ConfirmDeliveryNoteReceiveViewModel : NavigationAwareViewModel, IConfirmDeliveryNoteReceiveViewModel
    {
        private readonly ObservableCollection<PackViewModel> _packs;
        private readonly ILookupsDataService _dataService;
        private DelegateCommand _receiveCommand;
        private DelegateCommand _receiveCurrentlocationCommand;
        private TransferWorkstationDTO _transferWorkstation;
        private string _deliveryNoteScanText;
        /// <summary>
        /// Set only by a successful lookup; both receive commands read its ReferenceCode, so they
        /// depend on that lookup having completed.
        /// </summary>
        private ScanPackTransferReceiveListDTO _scannedResult;

        [ImportingConstructor]
        public ConfirmDeliveryNoteReceiveViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            _packs = new ObservableCollection<PackViewModel>();
            _receiveCommand = new DelegateCommand(ReceiveAll);
            _receiveCurrentlocationCommand = new DelegateCommand(ReceiveForCurrentLocation);
        }

        public DelegateCommand ReceiveCommand => _receiveCommand;
        public DelegateCommand ReceiveCurrentlocationCommand => _receiveCurrentlocationCommand;

        /// <summary>
        /// Same shape as the forward screen's row: exactly one of the valid or failed pack fields
        /// is set, depending on the constructor used.
        /// </summary>
        public sealed class PackViewModel : NotificationObject
        {
            private readonly ScanPackTransferReceiveDTO _validPack;
            private readonly PackBasicInfoDTO _failedPack;
            private readonly ScanStatusEnum _result;

            public PackViewModel(ScanPackTransferReceiveDTO model)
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

            public ScanPackTransferReceiveDTO ValidPack => _validPack;
            public PackBasicInfoDTO FailedPack => _failedPack;

            public bool IsValid {
                get { return _validPack != null; }
                set { }
            }

            public string SendToLocation => _validPack == null ? _failedPack.SendToTransferPoint : _validPack.SendToTransferPoint;
            public string PackItemType => _validPack == null ? _failedPack.PackItemType : _validPack.Pack.PackItemType;
            public string UniqueCode => _validPack == null ? _failedPack.UniqueCode : _validPack.Pack.UniqueCode;
            public string UserCode => _validPack == null ? _failedPack.UserCode : _validPack.Pack.UserCode;
            public string GIAI => _validPack == null ? _failedPack.GIAI : _validPack.Pack.GIAI;
            public string Description => _validPack == null ? _failedPack.Description : _validPack.Pack.Description;
            public int Quantity => _validPack == null ? _failedPack.Quantity : _validPack.Pack.Quantity;

            /// <summary>
            /// A failed pack yields its Comment; a valid pack with status WarningScanned yields
            /// "Warning: " plus its Information; anything else yields an empty string.
            /// </summary>
            public string Information {
                get {
                    if (_failedPack != null) {
                        return _failedPack.Comment;
                    }
                    else if (_validPack != null) {
                        return _result == ScanStatusEnum.WarningScanned ? "Warning: " + _validPack.Information : string.Empty;
                    }
                    else {
                        return string.Empty;
                    }
                }
            }

            public ScanStatusEnum Result => _result;
        }

        public string Title => "Receive Items";

        public ObservableCollection<PackViewModel> Packs => _packs;

        /// <summary>
        /// True when no valid pack is addressed to another transfer point, including when the list
        /// is empty; it is always the opposite of ShowReceiveAllButton.
        /// </summary>
        public bool ShowReceiveButton {
            get {
                return (_packs != null) && (!_packs.Any(x => x.ValidPack != null && x.ValidPack.SendToTransferPointId != _transferWorkstation.TransferPointId));
            }
        }

        /// <summary>
        /// True as soon as one valid pack has a SendToTransferPointId different from this
        /// workstation's TransferPointId.
        /// </summary>
        public bool ShowReceiveAllButton {
            get {
                return (_packs != null) && (_packs.Any(x => x.ValidPack != null && x.ValidPack.SendToTransferPointId != _transferWorkstation.TransferPointId));
            }
        }

        /// <summary>
        /// For example, with the workstation at point 5 and valid packs for points 5 and 7, this is
        /// true, ShowReceiveAllButton is true and ShowReceiveButton is false; with packs only for
        /// point 7, this is false because no pack matches point 5.
        /// </summary>
        public bool ShowReceiveForCurrentLocButton {
            get { return ShowReceiveAllButton && (_packs.Any(x => x.ValidPack != null && x.ValidPack.SendToTransferPointId == _transferWorkstation.TransferPointId)); }
        }

        /// <summary>
        /// Publishes every valid pack whatever its destination, together with the reference code,
        /// then navigates back; failed rows are left out.
        /// </summary>
        public void ReceiveAll()
        {
            List<ScanPackTransferReceiveDTO> validPacks = _packs.Where(x => x.ValidPack != null).Select(x => x.ValidPack).ToList();
            ScanPackTransferReceiveListDTO results = new ScanPackTransferReceiveListDTO { PacksToAdd = validPacks, ReferenceCode = _scannedResult.ReferenceCode };
            EventAggregator.GetEvent<DeliveryNoteSelectionEvent>().Publish(results);
            GoBack();
        }

        /// <summary>
        /// Publishes only the valid packs whose destination equals this workstation's transfer
        /// point; in the point 5 and 7 example, only the point 5 packs are sent.
        /// </summary>
        public void ReceiveForCurrentLocation()
        {
            List<ScanPackTransferReceiveDTO> validPacks = _packs.Where(x => x.ValidPack != null && x.ValidPack.SendToTransferPointId == _transferWorkstation.TransferPointId).Select(x => x.ValidPack).ToList();
            ScanPackTransferReceiveListDTO results = new ScanPackTransferReceiveListDTO {
                PacksToAdd = validPacks, ReferenceCode = _scannedResult.ReferenceCode };
            EventAggregator.GetEvent<DeliveryNoteSelectionEvent>().Publish(results);
            GoBack();
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The list is emptied first so the lookup fills a fresh collection.
            _packs.Clear();
            base.OnNavigatedToView(navigationContext, callback);
            _deliveryNoteScanText = navigationContext.Parameters["Notes"];
            _transferWorkstation = GetDataFromRegionContext<TransferWorkstationDTO>();
            GetDeliverNoteDetails();
        }

        protected void GetDeliverNoteDetails()
        {
            // Only the reference is sent; all comparison with the workstation's location happens
            // in this class after the result arrives.
            DataService.DispatchRequest(new GetPacksForTransferReceiveByInvoiceRequest { ReferenceCode = _deliveryNoteScanText },
                (TransferReceiveScannedInvoiceResponse response) =>
                {
                    // On failure the reason is shown and the view goes back without publishing
                    // anything.
                    if (response.IsSuccess == false)
                    {
                        RaiseNotificationRequest("Reference Check Failed", response.FailureReason);
                        GoBack();
                    }
                    else
                    {
                        _scannedResult = response.Results;
                        InitPacks(response.Results);
                    }
                });

        }

        private void InitPacks(ScanPackTransferReceiveListDTO result)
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
            // The location warning is raised after the list is built, because it inspects the
            // valid rows in Packs.
            CheckTransferLocationNotification();

            // All three button flags are computed from Packs and have no setters, so each must be
            // raised here for the bindings to update.
            RaisePropertyChanged(() => ShowReceiveAllButton);
            RaisePropertyChanged(() => ShowReceiveButton);
            RaisePropertyChanged(() => ShowReceiveForCurrentLocButton);
        }

        /// <summary>
        /// With valid packs for both this point and others, it shows "Not all Items sent to this
        /// location"; with valid packs only for other points, it shows "None of the Items were sent
        /// to this location"; with all valid packs for this point, or no valid packs, no
        /// notification is raised.
        /// </summary>
        private void CheckTransferLocationNotification()
        {
            var validpacks = _packs.Where(x => x.IsValid).ToList();
            var raiseNotfication = false;
            var info = string.Empty;
            if (validpacks.Any(x => x.ValidPack.SendToTransferPointId != _transferWorkstation.TransferPointId) && validpacks.Any(x => x.ValidPack.SendToTransferPointId == _transferWorkstation.TransferPointId))
            {
                raiseNotfication = true;
                info = "Not all Items sent to this location";
            }
            else if (validpacks.Any(x => x.ValidPack.SendToTransferPointId != _transferWorkstation.TransferPointId) && !validpacks.Any(x => x.ValidPack.SendToTransferPointId == _transferWorkstation.TransferPointId))
            {
                raiseNotfication = true;
                info = "None of the Items were sent to this location";
            }
            if (raiseNotfication)
            {
                RaiseNotificationRequest("Delivery Note Item(s)", info);
            }
        }

        protected override void OnCancelButtonSelected()
        {
            // Subscribers receive null on cancel instead of a pack list, then the base cancel
            // handling runs.
            EventAggregator.GetEvent<DeliveryNoteSelectionEvent>().Publish(null);
            base.OnCancelButtonSelected();
        }


    }
}
