/*
 * Prints several labels for a pack that the user scans or picks from a lookup popup. A scan or
 * lookup sends the code to the server. A successful result stores the pack's id and current lot,
 * and the chosen lot mode then sets the lot range and quantity. Print reads the settings to fix
 * the lot mode and the quantity limit, then either goes on with the stored pack or scans first.
 * Save sends the stored pack rather than the bound model and prints from the server's reply,
 * optionally adding washer and cycle comments. The lot mode starts empty, so scanning before the
 * first Print only stores the pack.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.IAP.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses.IAP;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects.IAP;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Washer;
using SyvaVan.Common.Validation.IAP;
using System.Reflection;
using SyvaVan.Common;
using SyvaVan.Common.Validation.Inventory;

namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    [Export(typeof(IIAPPrintMultipleLabelViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class IAPPrintMultipleLabelViewModel: AddEditRecordViewModel<IAPPackWasherInfoDTO>, IIAPPrintMultipleLabelViewModel
    {
        [Import]
        public IIAPPrintService IAPPrintService { get; set; }
        private readonly ILookupsDataService _dataService;
        private ObservableCollection<WasherHeaderDTO> _washers;
        private int _quantity;
        private MultiLabelDTO _pack;
        private bool _isScanFocused;
        private bool _isLookupCode;
        private DelegateCommand _PackLookUpCommand;
        private DelegateCommand _scanCommand;
        private DelegateCommand _printCommand;
        private readonly InteractionRequest<Confirmation> _selectLotNumberRequest;
        /// <summary>
        /// Filter passed to the lookup popup; it is reused across lookups, and only IsTrackable is
        /// reset on each one.
        /// </summary>
        private ScanPackLookUpFilterDTO Filter;
        /// <summary>
        /// Lot mode, chosen by ValidateSettings. It is null after InitViewData, and while it is
        /// null SelectLotToPrintTo does nothing.
        /// </summary>
        private SettingEnum? lotNumberIncrease;
        
        [ImportingConstructor]
        public IAPPrintMultipleLabelViewModel(ILookupsDataService dataService, ISettingsService settingsService)
        {
            _dataService = dataService;
            _printCommand = new DelegateCommand(SaveAndPrint);
            _PackLookUpCommand = new DelegateCommand(ScanPackLookUp);
            _scanCommand = new DelegateCommand(GetPackRequest);
            Filter = new ScanPackLookUpFilterDTO();
            ScannedCodeValidated = new InteractionRequest<Notification>();
            _selectLotNumberRequest = new InteractionRequest<Confirmation>();
            // The validator gets the settings service so that its rules can depend on the
            // configured settings.
            Validator = new IAPPackWasherInfoValidator(settingsService);
        }

        public ICommand DoScan => _scanCommand;
        public ICommand PackLookUp => _PackLookUpCommand;
        public ICommand PrintCommand => _printCommand;
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }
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

        /// <summary>
        /// Scanned code, washer and cycle all live on the model. With no model the getters return
        /// an empty string and the setters do nothing.
        /// </summary>
        public string ScannedCode
        {
            get
            {
                if (Model != null)
                {
                    return Model.ScannedCode;
                }
                return string.Empty;
            }

            set
            {
                if (Model != null && Model.ScannedCode != value)
                {
                    Model.ScannedCode = value;
                    RaisePropertyChanged(() => ScannedCode);
                }
            }
        }

        public int Quantity
        {
            get { return _quantity; }
            set
            {
                if (_quantity != value)
                {
                    _quantity = value;
                    RaisePropertyChanged(() => Quantity);
                }
            }
        }

        public ObservableCollection<WasherHeaderDTO> Washers
        {
            get { return _washers; }
            set
            {
                if (_washers != value)
                {
                    _washers = value;
                    RaisePropertyChanged(() => Washers);
                }
            }
        }

        public string SelectedWasher
        {
            get
            {
                if (Model != null)
                {
                    return Model.SelectedWasher;
                }
                return string.Empty;
            }

            set
            {
                if (Model != null && Model.SelectedWasher != value)
                {
                    Model.SelectedWasher = value;
                    // Changing the washer, the cycle or the availability flag turns error
                    // reporting back on, so the validator's result becomes visible.
                    ForceValidationCheck();
                    RaisePropertyChanged(() => SelectedWasher);
                }
            }
        }

        public string SelectedWasherCycle
        {
            get {
                if (Model != null)
                {
                    return Model.SelectedWasherCycle;
                }
                return string.Empty;
            }

            set {
                if (Model != null && Model.SelectedWasherCycle != value)
                { 
                    Model.SelectedWasherCycle = value;
                    ForceValidationCheck();
                    RaisePropertyChanged(() => SelectedWasherCycle);
                }
            }
        }

        public bool WasherInfoUnavailable
        {
            get
            {
                return Model != null && Model.WasherInfoUnavailable;
            }
            set
            {
                if (Model !=null && Model.WasherInfoUnavailable != value)
                {
                    Model.WasherInfoUnavailable = value;
                    ForceValidationCheck();
                    RaisePropertyChanged(() => WasherInfoUnavailable);
                }
            }
        }

        public int MaximumPrintSettings
        {
            get 
            {
                // Read from the settings on each access, so a change to the setting shows up the
                // next time a binding asks.
                return (int)SettingService.GetNumberSetting(SettingEnum.IAPMultipleLabelMaxNumberOffLabelsThatCanBePrintedSettingKey);
            }
        }

        private void ScanPackLookUp()
        {
            // A fresh model clears any scan in progress and turns error reporting off before the
            // popup opens.
            CreateDefaultModel();
            // Subscribed just before the popup opens and removed on the first result, so each
            // lookup is handled only once.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(SetSelectedScannedCode);
            Filter.IsTrackable = false;
            UriQuery stateQuery = new UriQuery { { "FromFunction", "MultiLabel" } };
            NavigateToView(RegionNames.PopupRegion, ViewNames.ScanPackLookUpView, stateQuery, Filter);
        }

        private void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(SetSelectedScannedCode);

            // A null result or a blank code, such as a cancelled popup, leaves the fresh model
            // empty and starts no scan.
            if (result != null && !string.IsNullOrWhiteSpace(result.UniqueCode))
            {
                ScannedCode = result.UniqueCode;
                // Marks the code as a lookup result for the request; the response callback clears
                // the flag, so a later manual scan is sent without it.
                _isLookupCode = true;
                DoScan.Execute(null);
            }
        }

        private void GetPackRequest()
        {
            // A blank or whitespace code sends no request, so Print with nothing scanned does
            // nothing.
            if (!string.IsNullOrWhiteSpace(ScannedCode))
            {
                DataService.DispatchRequest<GetPackForIAPMultiLabelRequest, IAPMultiLabelScanPackResponse>(
                    new GetPackForIAPMultiLabelRequest { ScannedCode = ScannedCode , IsLookupCode = this._isLookupCode},
                    response =>
                    {
                        this._isLookupCode = false;
                        ValidatePack(response.Entity);
                    });
            }
        }

        private void ValidatePack(ScanPackIAPMultiLabelDTO result)
        {
            // Any status other than Sucessful resets the model and only shows the message. A
            // Sucessful status keeps the pack's id and current lot and goes straight on to lot selection.
            if (result.Status != ScanStatusEnum.Sucessful)
            {
                CreateDefaultModel();
                RaiseNotificationRequest("Multiple Labels", result.Information,
                    () =>
                    {
                        // Runs after the user closes the message: it tells the view the scan
                        // failed, puts focus back on the scan field and clears the code on the new
                        // model.
                        ScannedCodeValidated.Raise(new Notification());
                        IsScanFocused = true;
                        ScannedCode = string.Empty;
                    });
            }
            else
            {
                _pack = new MultiLabelDTO() 
                {
                    Id = result.PackId,
                    CurrentLot = result.LotNumber
                };
                SelectLotToPrintTo();
            }
        }

        private bool ValidateSettings()
        {
            // A quantity above the configured maximum is cut down to it; for example, with a
            // maximum of 50 a quantity of 80 becomes 50.
            if (Quantity > (int) SettingService.GetNumberSetting(SettingEnum.IAPMultipleLabelMaxNumberOffLabelsThatCanBePrintedSettingKey))
            {
                Quantity = (int) SettingService.GetNumberSetting(SettingEnum.IAPMultipleLabelMaxNumberOffLabelsThatCanBePrintedSettingKey);
            }

            // Only one mode applies. Permission to edit wins over increase-by-one, and the
            // recurrent mode is the fallback when neither is set.
            if(SettingService.GetBooleanSetting(SettingEnum.IAPMultipleLabelPermitEditOfLotNumberOnMultipleLabel))
            {
                this.lotNumberIncrease = SettingEnum.IAPMultipleLabelPermitEditOfLotNumberOnMultipleLabel;
            }
            else if(SettingService.GetBooleanSetting(SettingEnum.IAPMultipleLabelLotNumberIncreasedBy1))
            {
                this.lotNumberIncrease = SettingEnum.IAPMultipleLabelLotNumberIncreasedBy1;
            }
            else
            {
                this.lotNumberIncrease = SettingEnum.IAPMultipleLabelPermitrecurrentLotNumberToPrintMultiLabel;
            }

            // Always returns true, and SaveAndPrint ignores the result.
            return true;
        }

        private void SaveAndPrint()
        {
            // The lot mode has to be set before SelectLotToPrintTo runs, whether it is reached
            // directly here or later through the scan response.
            ValidateSettings();
            ForceValidationCheck();
            // A pack is only stored after a successful scan. Without one the code is scanned now,
            // and the response then continues to lot selection.
            if (_pack != null)
            {
                SelectLotToPrintTo();
            }
            else
            {
                GetPackRequest();
            }
        }

        private void SelectLotToPrintTo()
        {
            switch (this.lotNumberIncrease)
            {
                case SettingEnum.IAPMultipleLabelLotNumberIncreasedBy1:
                    // Each label gets its own lot number: with a current lot of 10 and a quantity
                    // of 3, EndLot is 13 and the pack quantity is 1.
                    _pack.EndLot = _pack.CurrentLot + Quantity;
                    _pack.Quantity = 1;
                    Save();
                    break;
                case SettingEnum.IAPMultipleLabelPermitrecurrentLotNumberToPrintMultiLabel:
                    // Every label shares one lot: with a current lot of 10, EndLot is 11, and the
                    // quantity goes on the pack.
                    _pack.EndLot = _pack.CurrentLot + 1;
                    _pack.Quantity = _quantity;
                    Save();
                    break;
                case SettingEnum.IAPMultipleLabelPermitEditOfLotNumberOnMultipleLabel:
                    // The dialog starts with Content set to true, so its default choice is
                    // increase-by-one. The dialog's Content is cast to bool, so it must still hold
                    // a bool when it closes.
                    this._selectLotNumberRequest.Raise(new Confirmation() { Title = "Select Lot Number Choice", Content = true }, (confirmation) =>
                    {
                        // A cancelled dialog saves nothing and leaves the mode as edit permitted,
                        // so the next Print asks again.
                        if (confirmation.Confirmed)
                        {
                            if ((bool)confirmation.Content)
                            {
                                // The chosen mode replaces the edit mode, because PrintLabel later
                                // relies on this field to work out the starting lot.
                                this.lotNumberIncrease = SettingEnum.IAPMultipleLabelLotNumberIncreasedBy1;
                                _pack.EndLot = _pack.CurrentLot + Quantity;
                                _pack.Quantity = 1;
                            }
                            else
                            {
                                this.lotNumberIncrease = SettingEnum.IAPMultipleLabelPermitrecurrentLotNumberToPrintMultiLabel;
                                _pack.EndLot = _pack.CurrentLot + 1;
                                _pack.Quantity = _quantity;
                            }
                            Save();
                        }
                    });
                    break;
                default:
                    break;
            }
        }

        public IInteractionRequest SelectLotNumberRequest
        {
            get
            {
                return this._selectLotNumberRequest;
            }
        }

        private void ForceValidationCheck()
        {
            IsErrorReportingDisabled = false;
            // An empty property name tells WPF bindings that every property has changed, so all
            // bound fields fetch their values and validation errors again.
            RaisePropertyChanged(string.Empty);
        }

        private void GetAllActiveWashers()
        {
            // Loads asynchronously; the whole list is replaced when the response arrives.
            DataService.DispatchRequest<GetAllWasherRequest, WasherListResponse>(new GetAllWasherRequest(),
                                                                                 response => Washers = new ObservableCollection<WasherHeaderDTO>(response.Entities));
        }

        //Print
        private void ShowNoLabelToPrint(MainLabelDataSourceDTO pack)
        {
            var message = "This Item is not set to print either a main or secondary label" + Environment.NewLine
                        + Environment.NewLine + "Do you wish to print a main label?";

            // Either answer leaves the view. Only a confirmed answer prints, and then only one
            // main label.
            RaiseConfirmInteractionRequest("Printing", message, "Print", "Close", confirmed =>
            {
                if (confirmed)
                {
                    GoBack();
                    pack.PrintOption.NoOfMainLabels = 1;
                    PrintLabel(pack);
                }
                else
                {
                    GoBack();
                }
            });
        }

        private void PrintLabel(MainLabelDataSourceDTO pack)
        {
            // With no main and no secondary labels nothing is printed.
            if (pack.PrintOption.NoOfMainLabels > 0 || pack.PrintOption.NoOfSecondaryLabels > 0)
            {
                // Washer and cycle are printed as label comments only when washer info is
                // available and a washer is chosen; the cycle is added even if it is blank.
                if(!this.WasherInfoUnavailable && !string.IsNullOrWhiteSpace(SelectedWasher))
                {
                    pack.Comment1 = "WASHER: " + SelectedWasher;
                    pack.Comment2 = "CYCLE: " + SelectedWasherCycle;
                    pack.ShowOnLabelComment1 = true;
                    pack.ShowOnLabelComment2 = true;
                }

                var startLot = pack.Lot;
                // In any mode except recurrent, the returned lot is treated as the last of the
                // range. For example, a lot of 13 with a quantity of 3 gives a start lot of 11,
                // and the quantity is then set to 1 before the request is sent.
                if (!(this.lotNumberIncrease == SettingEnum.IAPMultipleLabelPermitrecurrentLotNumberToPrintMultiLabel))
                {
                    startLot = pack.Lot - Quantity + 1;
                    Quantity = 1;
                }

                IAPPrintService.IAPMultiLabelPrintRequest(pack, startLot, Quantity, false, null);
            }
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            IsScanFocused = true;
            ScannedCode = string.Empty;
            Quantity = 1;
            _pack = null;
            GetAllActiveWashers();
            // Set on the model directly rather than through the property, so error reporting stays
            // off when the view opens.
            Model.WasherInfoUnavailable = SettingService.GetBooleanSetting(SettingEnum.IAPMultipleLabelWasherInfoNotAvailable);
            // Cleared so that the next Print reads the settings again.
            this.lotNumberIncrease = null;
        }

        protected override void OnNavigateToViewForAdding()
        {
            Title = "Multiple Labels";
            base.OnNavigateToViewForAdding();
        }

        protected override void CreateDefaultModel()
        {
            // Error reporting is turned off so a new, empty model shows no validation errors until
            // a washer field changes or Print is pressed.
            IsErrorReportingDisabled = true;
            Model = new IAPPackWasherInfoDTO();
        }

        protected override void DispatchSaveRequest(Action<IAPPackWasherInfoDTO> onSaved)
        {
            // The request carries the pack built during lot selection, not the model holding the
            // washer fields; those fields are only used for the label comments when printing.
            DataService.DispatchRequest<SaveIAPMultipleLabelRequest, IAPMultiLabelSaveResponse>(
                new SaveIAPMultipleLabelRequest {Entity = _pack}, response =>
                    {
                        // A failed save does nothing in this callback, so the view stays open.
                        if (response.IsSuccess)
                        {
                            // When the server returns no labels of either kind, the user is asked
                            // whether to print a main label instead of printing straight away.
                            if (response.Entity.PrintOption.NoOfMainLabels == 0 && response.Entity.PrintOption.NoOfSecondaryLabels == 0)
                            {
                                ShowNoLabelToPrint(response.Entity);
                            }
                            else
                            {
                                GoBack();
                                PrintLabel(response.Entity);
                            }
                        }
                    });
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.ScanInIAPItem;
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            // Switches the session controls to special scan while this view is active;
            // deactivation switches them back to normal before the base teardown.
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.SpecialScan);
        }

        protected override void OnViewDeactivated()
        {
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.Normal);
            base.OnViewDeactivated();
        }
    }

}
