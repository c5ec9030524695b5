/*
 * Backs a screen that creates a work order from a pack code, a transfer point and a quantity. The
 * save command first asks the server to check the scanned code. Success saves at once. Failure
 * shows a message and resets the scan box. A warning fetches its details and opens a popup, and
 * the user's answer comes back through an event aggregator subscription. The lookup command opens
 * a pack search popup in the same subscribe, navigate and unsubscribe pattern, and writes the
 * chosen code back with a lookup flag. DispatchSaveRequest sends the model and navigates back when
 * the server reports success.
 */
namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.Enums;
    using FluentValidation;
    using SyvaVan.Common.TransferObjects.Inventory;
    using SyvaVan.Common.Responses.Inventory;
    using SyvaVan.Common.Requests.Inventory;
    using SyvaVan.Common.Requests.IAP;
    using Microsoft.Practices.Prism.Regions;
    using SyvaVan.Common.Requests.Admin;
    using SyvaVan.Common.TransferObjects.Admin;
    using SyvaVan.Common.TransferObjects.Core;
    using System.ComponentModel;
    using SyvaVan.Common.Requests.Core;
    using SyvaVan.Common.Responses.Core;
    using Microsoft.Practices.Prism.Events;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.TransferObjects;
    using SyvaVan.Common.Responses.IAP;
    using System.Windows.Input;
    using Microsoft.Practices.Prism.Commands;
    using SyvaVan.Common.Validation.Inventory;

    #endregion

    [Export(typeof(IWorkOrderViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    internal class WorkOrderViewModel : AddEditRecordViewModel<WorkOrderDTO>, IWorkOrderViewModel
    {
        #region Fields

        private ObservableCollection<ForeignKeyItem> _transferPoints;

        private readonly ILookupsDataService _dataService;
        private bool _isScanFocused;

        private DelegateCommand _PackLookUpCommand;
        private DelegateCommand _validateAndSaveCommand;
        /// <summary>
        /// Reused for every lookup popup. IsTrackable is forced to false before each opening.
        /// </summary>
        private ScanPackLookUpFilterDTO Filter;

        /// <summary>
        /// Set when a code comes from the lookup popup. It is sent with the next server check and
        /// cleared when that check's response arrives, so it applies to one check only.
        /// </summary>
        private bool _isLookupCode;
        /// <summary>
        /// Holds the warning scan result between OnScanWarning and WarningConfirmed, because the
        /// popup hands back only a WarningDTO.
        /// </summary>
        private ScanPackResultDTO scanPack;

        #endregion

        #region Constructor

        [ImportingConstructor]
        public WorkOrderViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;

            _PackLookUpCommand = new DelegateCommand(ScanPackLookUp);
            _validateAndSaveCommand = new DelegateCommand(ValidateAndSave);

            Filter = new ScanPackLookUpFilterDTO();

            Validator = new WorkOrderValidator();
        }

        #endregion

        #region Properties

        public bool IsScanFocused
        {
            get { return _isScanFocused; }
            set
            {
                if (_isScanFocused != value)
                {
                    _isScanFocused = value;
                    RaisePropertyChanged(() => IsScanFocused);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> TransferPoints
        {
            get { return _transferPoints; }
            set
            {
                if (!ReferenceEquals(_transferPoints, value))
                {
                    _transferPoints = value;
                    RaisePropertyChanged(() => TransferPoints);
                }
            }
        }

        /// <summary>
        /// These properties read and write the current Model, which CreateDefaultModel replaces.
        /// Bound values therefore reflect whichever model is current.
        /// </summary>
        public Guid TransferPointId
        {
            get { return Model.TransferPointId; }
            set
            {
                if (Model.TransferPointId != value)
                {
                    Model.TransferPointId = value;
                    RaisePropertyChanged(() => TransferPointId);
                }
            }
        }

        public String PackScannableCode
        {
            get { return Model.PackScannableCode; }
            set
            {
                if (Model.PackScannableCode != value)
                {
                    Model.PackScannableCode = value;
                    RaisePropertyChanged(() => PackScannableCode);
                }
            }
        }

        public Int32 Quantity
        {
            get { return Model.Quantity; }
            set
            {
                if (Model.Quantity != value)
                {
                    Model.Quantity = value;
                    RaisePropertyChanged(() => Quantity);
                }
            }
        }
        public ICommand PackLookUp
        {
            get { return _PackLookUpCommand; }
        }
        public ICommand ValidateAndSaveCommand
        {
            get { return _validateAndSaveCommand; }
        }

        #endregion

        #region Methods


        private void ValidateAndSave()
        {
            // An empty or whitespace code sends nothing, so the command does nothing.
            if (!string.IsNullOrWhiteSpace(Model.PackScannableCode))
            {
                DataService.DispatchRequest<GetPackForWorkOrderRequest, IAPScanPackFullResponse>(new GetPackForWorkOrderRequest
                {
                    ScanRequest = new ScanRequestDTO
                    {
                        ScannedCode = PackScannableCode,
                        IsLookupCode = _isLookupCode
                    }
                }, response =>
                {
                    _isLookupCode = false;
                    ValidatePack(response.ScanPackResult);
                });
            }
        }

        private void ValidatePack(ScanPackResultDTO result)
        {


            // Any other status is ignored, and the screen stays as it is.
            switch (result.Status)
            {
                //Error
                case ScanStatusEnum.Failed:
                    OnScanFailed(result);
                    break;

                //Warning
                case ScanStatusEnum.Warning:
                    OnScanWarning(result);
                    break;

                //Success
                case ScanStatusEnum.Success:
                    OnScanSuccess(result);
                    break;

                default:
                    break;
            }
        }

        private void OnScanSuccess(ScanPackResultDTO result)
        {


            Save();
        }

        /// <summary>
        /// After the user acknowledges the failure message, the code is cleared and focus goes back
        /// to the scan box for the next scan.
        /// </summary>
        private void OnScanFailed(ScanPackResultDTO result)
        {
            RaiseNotificationRequest("Create Work Order", result.Information,
            () =>
            {
                IsScanFocused = true;
                PackScannableCode = string.Empty;
            });
        }

        /// <summary>
        /// Sends an update only for a non-empty id. The callback is empty, so the result is not
        /// acted on.
        /// </summary>
        private void UpdateScanResultDetails(Guid? scanId, string additionalInformation)
        {
            if (scanId.HasValue)
            {
                if (scanId != null && scanId != Guid.Empty)
                {
                    DataService.DispatchRequest<UpdateScanResultRequest, EmptyResponse>(true,
                                                          new UpdateScanResultRequest
                                                          {
                                                              EntityId = scanId.Value,
                                                              AdditionalInformation = additionalInformation
                                                          },
                                                          (response) =>
                                                          {

                                                          });
                }
            }
        }

        private void OnScanWarning(ScanPackResultDTO result)
        {
            // The warning value is widened to long for the filter, and the scan's notifications
            // are passed along with it.
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(
                new GetWarningsRequest
                {
                    EntityFilter = new EnumeratedValuesFilterDTO
                    {
                        EnumeratedValue = (long)result.EnumeratedWarningValue,
                        Type = EnumeratedTypeEnum.Warning,
                        Notifications = result.Notifications
                    }
                },
                response =>
                {
                    // Stored only when the warning response arrives, so RaiseWarningScreen always
                    // reads the result that triggered it.
                    scanPack = result;

                    RaiseWarningScreen(response.Entity);
                });
        }
        private void RaiseWarningScreen(WarningDTO dto)
        {
            // Copies the pack's identity into the warning so the popup can show which pack it
            // concerns.
            dto.PackId = scanPack.Pack.Id;
            dto.PackCode = scanPack.Pack.UniqueCode;
            dto.PackDescription = scanPack.Pack.Description;
            dto.PackUserCode = scanPack.Pack.UserCode;
            dto.PackGIAI = scanPack.Pack.GIAI;

            SoundPlayerService.PlaySound("Failure.wav");

            // Subscribes before navigating so the popup's publish is caught. WarningConfirmed
            // unsubscribes, pairing one subscription with each warning shown.
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Subscribe(WarningConfirmed);

            // The context is set before navigating so the view receives this DTO.
            RegionManager.Regions["PopupRegion"].Context = dto;
            RegionManager.RequestNavigate("PopupRegion".ToString(), "WarningView".ToString());
        }

        private void WarningConfirmed(WarningDTO dto)
        {
            //Unsubscribe
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Unsubscribe(WarningConfirmed);

            // Cancelled, fire updates
            if (dto == null)
            {
                UpdateScanResultDetails(scanPack.Id, "Scan Failed in client: Warning cancelled");

                // Only the local scan result is marked failed. The model is left unsaved, and the
                // scan box is cleared and refocused.
                scanPack.Status = ScanStatusEnum.Failed;

                IsScanFocused = true;
                PackScannableCode = string.Empty;
                return;
            }

            //Continue, approve scan and save
            scanPack.Status = ScanStatusEnum.Success;
            // Marks the local scan result as accepted. What gets saved is Model, not scanPack.
            scanPack.Information = "OK";

            Save();
        }

        private void ScanPackLookUp()
        {
            // Opening the lookup resets the model. For example, a quantity of 5 and a chosen
            // transfer point go back to quantity 1 with no transfer point.
            CreateDefaultModel();

            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(SetSelectedScannedCode);
            Filter.IsTrackable = false;

            NavigateToView("PopupRegion", "ScanPackLookUpView", null, Filter);
        }

        private void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            // Unsubscribes first, so each opening of the popup handles exactly one result.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(SetSelectedScannedCode);

            // A null result, such as from a cancelled lookup, leaves the code as reset but still
            // refocuses the scan box.
            if (result != null)
            {
                PackScannableCode = result.UniqueCode;
                _isLookupCode = true;
            }

            IsScanFocused = true;

        }

        protected override void InitViewData()
        {
            base.InitViewData();
            // Transfer points load asynchronously during view initialisation. SetTransferPoints
            // sorts them before binding.
            AddAsyncInitAction(callback => _dataService.GetAllTransferPoints(callback, false), SetTransferPoints);
        }

        protected override void OnNavigateToViewForAdding()
        {
            Title = "Work Orders";

            CreateDefaultModel();

        }

        protected override void CreateDefaultModel()
        {
            IsErrorReportingDisabled = true;
            // Each new work order starts with a quantity of 1 and no code or transfer point.
            Model = new WorkOrderDTO
            {
                Quantity = 1
            };

            IsScanFocused = true;

        }

        protected override void DispatchSaveRequest(Action<WorkOrderDTO> onSaved)
        {
            DataService.DispatchRequest<SaveWorkOrderRequest, WorkOrderResponse>(
                new SaveWorkOrderRequest {Entity = Model },
                response =>
                {
                    // On failure the view stays open with its current data.
                    if (response.IsSuccess)
                    {
                        GoBack();
                    }
                });
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.SaveWorkOrder;
        }

        #endregion


        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {

        }
        private void SetTransferPoints(IList<ForeignKeyItem> list)
        {
            // Sorted alphabetically by Description. The bound collection is replaced, not updated
            // in place.
            TransferPoints = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description));
        }

    }
}
