/*
 * Lists the packs on a trolley so they can be received at a transfer workstation, and hands the
 * chosen packs back through TransferReceiveTrolleyEvent. Navigating here clears the list, hides
 * both receive buttons, reads the trolley id and the workstation, and requests the trolley's
 * contents. A failed request shows a notification and goes back. On success each pack is wrapped
 * in a PackViewModel, and the valid ones are checked against the location rules to pick the
 * buttons and any warning. The receive commands publish the trolley with valid packs, and cancel
 * publishes null.
 */
#region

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
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Transfer;

#endregion

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    [Export(typeof (ITransferReceivePackTrolleyViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class TransferReceivePackTrolleyViewModel : NavigationAwareViewModel,
                                                              ITransferReceivePackTrolleyViewModel
    {
        #region fields

        /// <summary>
        /// Guid.Empty if the id parameter is missing or is not a GUID, because TryParse writes the
        /// default value when it fails.
        /// </summary>
        private Guid _trolleyId;

        private readonly ObservableCollection<PackViewModel> _packs;

        private readonly ILookupsDataService _dataService;

        private DelegateCommand _receiveCommand;

        private DelegateCommand _receiveCurrentlocationCommand;

        private string _title = "Receive Items";

        /// <summary>
        /// Taken from the region context on navigation and set before the contents request goes
        /// out. The validation and ReceiveForCurrentLocation compare its ids with each pack's
        /// destination.
        /// </summary>
        private TransferWorkstationDTO _transferWorkstation;

        /// <summary>
        /// Holds the last successful load. Both receive methods take the trolley from it, so they
        /// depend on a load having succeeded, which is also the only way their buttons become
        /// visible.
        /// </summary>
        private ScanPackTransferReceiveTrolleyListDTO _scannedResult;

        /// <summary>
        /// Set by InitViewData from a string setting, together with _checkLocation, and used only
        /// when _checkLocation is true.
        /// </summary>
        private TransferPointLevelEnum _validationLevel;

        private bool _checkLocation;

        private string _invoiceRef;

        /// <summary>
        /// Both visibility flags are reset to false on navigation and turned on only by
        /// CheckTransferLocationNotification.
        /// </summary>
        private bool _showReceiveAllButton;

        private bool _showReceiveForCurrentLocButton;

        #endregion

        #region constructor

        [ImportingConstructor]
        public TransferReceivePackTrolleyViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            _packs = new ObservableCollection<PackViewModel>();
            _receiveCommand = new DelegateCommand(ReceiveAll);
            _receiveCurrentlocationCommand = new DelegateCommand(ReceiveForCurrentLocation);
        }

        #endregion

        #region properties

        public DelegateCommand ReceiveCommand
        {
            get { return _receiveCommand; }
        }

        public DelegateCommand ReceiveCurrentlocationCommand
        {
            get { return _receiveCurrentlocationCommand; }
        }

        public string Title
        {
            get { return _title; }
        }

        public ObservableCollection<PackViewModel> Packs
        {
            get { return _packs; }
        }

        public string InvoiceRef
        {
            get { return _invoiceRef; }
            set
            {
                if (_invoiceRef != value)
                {
                    _invoiceRef = value;
                    RaisePropertyChanged(() => InvoiceRef);
                }
            }
        }

        public bool ShowReceiveAllButton
        {
            get { return _showReceiveAllButton; }
            set
            {
                if (value != _showReceiveAllButton)
                {
                    _showReceiveAllButton = value;
                    RaisePropertyChanged(() => ShowReceiveAllButton);
                }
            }
        }

        public bool ShowReceiveForCurrentLocButton
        {
            get { return _showReceiveForCurrentLocButton; }
            set
            {
                if (value != _showReceiveForCurrentLocButton)
                {
                    _showReceiveForCurrentLocButton = value;
                    RaisePropertyChanged(() => ShowReceiveForCurrentLocButton);
                }
            }
        }

        #endregion

        #region methods

        public void ReceiveAll()
        {
            // Failed packs have a null ValidPack, so they are never sent. The list order is kept,
            // so the valid packs go out in the order the server returned them.
            List<ScanPackTransferReceiveDTO> packsToAdd =
                _packs.Where(x => x.ValidPack != null).Select(x => x.ValidPack).ToList();

            var scanResult = new ScanPackTransferReceiveTrolleyListDTO
                             {
                                 PacksToAdd = packsToAdd,
                                 Trolley = _scannedResult.Trolley
                             };

            EventAggregator.GetEvent<TransferReceiveTrolleyEvent>().Publish(scanResult);

            // The event is published before navigating back, so the subscriber receives the packs
            // before this view leaves.
            GoBack();
        }

        public void ReceiveForCurrentLocation()
        {
            // Keeps only packs sent to this exact transfer point, so packs accepted through an
            // associated transfer point or a matching location level are left out.
            List<ScanPackTransferReceiveDTO> packsToAdd =
                _packs.Where(x => x.ValidPack != null && x.ValidPack.SendToTransferPointId == _transferWorkstation.TransferPointId)
                      .Select(x => x.ValidPack)
                      .ToList();

            var scanResult = new ScanPackTransferReceiveTrolleyListDTO
                             {
                                 PacksToAdd = packsToAdd,
                                 Trolley = _scannedResult.Trolley
                             };

            EventAggregator.GetEvent<TransferReceiveTrolleyEvent>().Publish(scanResult);

            GoBack();
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Cleared and hidden before the request goes out, so nothing from an earlier trolley
            // stays visible while the new contents load.
            _packs.Clear();

            ShowReceiveForCurrentLocButton = false;
            ShowReceiveAllButton = false;

            base.OnNavigatedToView(navigationContext, callback);

            var tId = navigationContext.Parameters["id"];

            Guid.TryParse(tId, out _trolleyId);

            _transferWorkstation = GetDataFromRegionContext<TransferWorkstationDTO>();

            GetTrolleyContents();
        }

        private void GetTrolleyContents()
        {
            var request = new GetPacksForTransferReceiveByTrolleyRequest {TrolleyId = _trolleyId};

            DataService.DispatchRequest<GetPacksForTransferReceiveByTrolleyRequest, TransferReceiveTrolleyResponse>
                (request, response =>
                          {
                              if (response.IsSuccess)
                              {
                                  _scannedResult = response.Results;
                                  InitPacks(response.Results);
                              }
                              else
                              {
                                  // The failure is reported with the server's reason, and the view
                                  // goes back without publishing any result.
                                  RaiseNotificationRequest("Reference Check Failed", response.FailureReason);

                                  GoBack();
                              }
                          });
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            // Enum.Parse needs the stored string to be a TransferPointLevelEnum name or number,
            // otherwise it throws ArgumentException.
            _validationLevel = (TransferPointLevelEnum) Enum.Parse(typeof (TransferPointLevelEnum), SettingService.GetStringSetting(SettingEnum.FACILITY_ITEM_TRANSFERS_FRONT_DESK_RECEIVE_LOCATION_CHECK));
            _checkLocation = SettingService.GetBooleanSetting(SettingEnum.FACILITY_ITEM_TRANSFERS_FRONT_DESK_RECEIVE_LOCATION_CHECK_ENABLED);
        }

        private void InitPacks(ScanPackTransferReceiveTrolleyListDTO result)
        {
            _packs.Clear();

            InvoiceRef = result.InvoiceRef;

            // Valid packs are added before failed ones, so all receivable packs come first in the
            // list.
            foreach (ScanPackTransferReceiveDTO scanPack in result.PacksToAdd)
            {
                _packs.Add(new PackViewModel(scanPack));
            }

            foreach (PackBasicInfoDTO failedpack in result.FailedPacks)
            {
                _packs.Add(new PackViewModel(failedpack));
            }

            CheckTransferLocationNotification(result.Trolley);
        }

        private void CheckTransferLocationNotification(TrolleyFullDTO trolley)
        {
            // Only valid packs take part, so failed packs never affect the warning or which
            // buttons appear.
            var validPacks = _packs.Where(x => x.IsValid).ToList();

            bool needsLocationWarning = false;

            string message = string.Empty;

            int failed = 0;
            int pass = 0;

            // Example: if four valid packs reach this loop and only one passes, pass is 1, so the
            // partial case below shows both buttons and the "Not all" warning. If none pass, only
            // Receive All appears, with the "None" warning.
            foreach (PackViewModel validPack in validPacks)
            {
                if (CheckTransferPointValidation(validPack, trolley))
                {
                    pass++;
                }
                else
                {
                    failed++;
                }
            }

            //Some packs do not belong to current transfer point or expected datafields does not matach
            if (pass != validPacks.Count())
            {
                //Equals to failed scenario
                if (pass == 0)
                {
                    needsLocationWarning = true;
                    message = "None of the Items have this location as their default location";
                    ShowReceiveAllButton = true;
                }
                else
                {
                    needsLocationWarning = true;
                    message = "Not all Items have this location as their default location";
                    ShowReceiveAllButton = true;
                    ShowReceiveForCurrentLocButton = true;
                }
            }
            else
            {
                // Reached when every valid pack passes. This includes a trolley with no valid
                // packs, where 0 equals 0, so no warning is raised.
                ShowReceiveAllButton = true;
            }

            if (needsLocationWarning)
            {
                RaiseNotificationRequest("Despatch Trolley Item(s)", message);
            }
        }

        /// <summary>
        /// Called only for valid packs, so ValidPack is not null. A pack passes if it is bound for
        /// this transfer point or for a transfer point associated with the trolley, or if location
        /// checking is off. Otherwise the configured level decides.
        /// </summary>
        private bool CheckTransferPointValidation(PackViewModel pack, TrolleyFullDTO trolley)
        {
            if (pack.ValidPack.SendToTransferPointId == _transferWorkstation.TransferPointId)
            {
                return true;
            }

            if (trolley.AssociatedTransferPoints.Any(x => x.Id == pack.ValidPack.SendToTransferPointId))
            {
                //Item is in another transfer point that is associated with the trolley
                return true;
            }

            //Check if location validation is enabled
            if (_checkLocation)
            {
                bool isMatch = false;
                bool needToValidate = false;

                // A level with no case below leaves needToValidate false, so the pack falls
                // through to the transfer point comparison.
                switch (_validationLevel)
                {
                    case TransferPointLevelEnum.CostCentre:
                        if (pack.ValidPack.SendToCostCentreId != null && _transferWorkstation.CostCentreId != null)
                        {
                            needToValidate = true;
                            isMatch = pack.ValidPack.SendToCostCentreId == _transferWorkstation.CostCentreId;
                        }
                        break;

                    case TransferPointLevelEnum.Level1:
                        if (pack.ValidPack.SendToLevel1Id != null && _transferWorkstation.Level1Id != null)
                        {
                            needToValidate = true;
                            isMatch = pack.ValidPack.SendToLevel1Id == _transferWorkstation.Level1Id;
                        }
                        break;

                    case TransferPointLevelEnum.Level2:
                        if (pack.ValidPack.SendToLevel2Id != null && _transferWorkstation.Level2Id != null)
                        {
                            needToValidate = true;
                            isMatch = pack.ValidPack.SendToLevel2Id == _transferWorkstation.Level2Id;
                        }
                        break;

                    case TransferPointLevelEnum.BudgetHolder:
                        if (pack.ValidPack.SendToBudgetHolderId != null && _transferWorkstation.BudgetHolderId != null)
                        {
                            needToValidate = true;
                            isMatch = pack.ValidPack.SendToBudgetHolderId == _transferWorkstation.BudgetHolderId;
                        }
                        break;
                }

                // This repeats the transfer point comparison from the top of the method, which
                // must have been false to get here. So a pack without both ids at the configured
                // level always fails.
                if (!needToValidate)
                {
                    isMatch = pack.ValidPack.SendToTransferPointId == _transferWorkstation.TransferPointId;
                }

                return isMatch;
            }

            return true; //If location is disabled it should always return true
        }

        protected override void OnCancelButtonSelected()
        {
            // Publishing null tells the subscriber that nothing was received, before the base
            // cancel handling runs.
            EventAggregator.GetEvent<TransferReceiveTrolleyEvent>().Publish(null);
            base.OnCancelButtonSelected();
        }

        #endregion

        #region nested types

        /// <summary>
        /// Wraps either a valid scan or a failed pack, with the other field left null. Each display
        /// property reads whichever one is set, and takes pack details from ValidPack.Pack for
        /// valid ones.
        /// </summary>
        public sealed class PackViewModel : NotificationObject
        {
            private readonly ScanPackTransferReceiveDTO _validPack;

            private readonly PackBasicInfoDTO _failedPack;

            /// <summary>
            /// Fail for a failed pack, otherwise the status that came with the valid scan.
            /// </summary>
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
                _result = ScanStatusEnum.Fail;
            }

            public ScanPackTransferReceiveDTO ValidPack
            {
                get { return _validPack; }
            }

            public PackBasicInfoDTO FailedPack
            {
                get { return _failedPack; }
            }

            public bool IsValid
            {
                get { return _validPack != null; }
                set { }
            }

            public string SendToLocation
            {
                // Every display property like this reads the failed pack when the valid one is
                // null, so a PackViewModel built from a null model throws here.
                get { return _validPack == null ? _failedPack.SendToTransferPoint : _validPack.SendToTransferPoint; }
            }

            public string PackItemType
            {
                get { return _validPack == null ? _failedPack.PackItemType : _validPack.Pack.PackItemType; }
            }

            public string UniqueCode
            {
                get { return _validPack == null ? _failedPack.UniqueCode : _validPack.Pack.UniqueCode; }
            }

            public string UserCode
            {
                get { return _validPack == null ? _failedPack.UserCode : _validPack.Pack.UserCode; }
            }

            public string GIAI
            {
                get { return _validPack == null ? _failedPack.GIAI : _validPack.Pack.GIAI; }
            }

            public string Description
            {
                get { return _validPack == null ? _failedPack.Description : _validPack.Pack.Description; }
            }

            public int Quantity
            {
                get { return _validPack == null ? _failedPack.Quantity : _validPack.Pack.Quantity; }
            }

            /// <summary>
            /// Example: a valid pack with status PASS_WITH_WARNING and information "X" shows
            /// "Warning: X". Any other valid status shows an empty string, and a failed pack shows
            /// its comment.
            /// </summary>
            public string Information
            {
                get
                {
                    if (_failedPack != null)
                    {
                        return _failedPack.Comment;
                    }

                    if (_validPack != null)
                    {
                        return _result == ScanStatusEnum.PASS_WITH_WARNING
                                   ? string.Format("Warning: {0}", _validPack.Information)
                                   : "";
                    }

                    return "";

                }
            }

            public ScanStatusEnum Result
            {
                get { return _result; }
            }
        }

        #endregion
    }
}
