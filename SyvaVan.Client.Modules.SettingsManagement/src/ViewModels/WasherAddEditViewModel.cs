/*
 * Backs the add/edit washer screen by binding view properties straight onto a WasherFullDTO model,
 * loading four lookup lists asynchronously and reacting to user choices. Picking a washer type
 * runs SetWasherType, which sets trolley, multi-cart-load and unload flags; picking an external
 * system runs CheckIfValidationAllowed, which decides whether the IPR or Trophon check can run.
 * ValidateExternalRef sends one of two requests and reports the result through notification or
 * confirmation dialogs. Pack-rating and site restrictions are chosen in a shared multi-select
 * dialog, whose confirmed result is routed by _selectedItemEnum. Saving validates the model with
 * WasherValidator and sends a SaveWasherRequest.
 */
namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Input;
#pragma warning disable S125, S1039
#pragma warning disable S1481, S1066, S1186, S1134, S927, S2292, S103, S2953
    using FluentValidation;
    using FluentValidation.Internal;
    using FluentValidation.Results;
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using Microsoft.Practices.Prism.Regions;
    using SyvaVan.Client.Infrastructure;
    using SyvaVan.Client.Infrastructure.Extensions;
    using SyvaVan.Client.Infrastructure.Models;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests;
    using SyvaVan.Common.Requests.External;
    using SyvaVan.Common.Requests.Washer;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.Responses.External;
    using SyvaVan.Common.Responses.Washer;
    using SyvaVan.Common.TransferObjects;
    using SyvaVan.Common.TransferObjects.Admin;
    using SyvaVan.Common.TransferObjects.External;
    using SyvaVan.Common.TransferObjects.Washer;
    using SyvaVan.Common.Validation;
    using SyvaVan.Common.Validation.Washer;
    using SyvaVan.Common.Validation.Washer.CustomValidation;
    using SyvaVan.Client.Modules.SettingsManagement.Services;
    using Enum = System.Enum;

#pragma warning restore S125, S1039
#pragma warning restore S1481, S1066, S1186, S1134, S927, S2292, S103, S2953

    /// <summary>
    /// Exported under IWasherAddEditViewModel; KeepAlive = false lets the region drop the view and
    /// this instance after navigating away, so each visit starts from a freshly built model.
    /// </summary>
    [Export(typeof(IWasherAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class WasherAddEditViewModel : AddEditRecordViewModel<WasherFullDTO>, IWasherAddEditViewModel
    {
        #region Private Members

        /// <summary>
        /// One interaction request is shared by the ratings and sites pickers; the view shows the
        /// dialog when Raise is called.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _selectedItemRequest;
        private readonly ISettingsManagementDataService _washingManDataService;
        private readonly ILookupsDataService _lookupsDataService;
        /// <summary>
        /// Filled from the region context on navigation; when editing, the loaded washer's own name
        /// is removed from it.
        /// </summary>
        private IList<string> NameList; // editing only

        // external ref validation
        private bool _externalIntegration;
        /// <summary>
        /// True only while the chosen external system is IPR3 or IPR3_Trophon2; set in
        /// CheckIfValidationAllowed.
        /// </summary>
        private bool _externalIntegrationCanBeValidated;
        private string _externalMachineReferenceType;
        /// <summary>
        /// Records which picker was opened last, because both pickers share one dialog callback and
        /// HandleMultiSelectResponse needs to know where the result belongs.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;

        private ObservableCollection<LookupHeaderDTO> _washerTypeList;
        private ObservableCollection<LookupHeaderDTO> _externalSystemList;

        /// <summary>
        /// Set only by SetWasherType; AllowAdditionalLoadValidation is its inverse.
        /// </summary>
        private bool _isTrolley;
        private bool _iprSelected;
        private bool _trophonSelected;

        /// <summary>
        /// Shown only for WASHER_3600; the other two handled washer types hide it and also clear
        /// AllowMultipleCartLoad.
        /// </summary>
        private bool _showMultipleCartLoadOption = false;
        
        // Machine Program
        private bool _enableMachineProgram;

        /// <summary>
        /// Can execute only while the external machine reference is non-blank; its can-execute is
        /// re-queried whenever the reference or the external system changes.
        /// </summary>
        private readonly DelegateCommand _validateCommand;
        private readonly DelegateCommand _clearExternalSystemCommand;

        /// <summary>
        /// Sorted copies of the lookups loaded in InitViewData; the pickers read them, so they must
        /// finish loading before a picker opens.
        /// </summary>
        private IList<ForeignKeyItem> _siteLocations;
        private IList<LookupHeaderDTO> _packRatings;

        private readonly DelegateCommand _selectValidationRatingsCommand;
        private readonly DelegateCommand _selectValidationSitesCommand;

        #endregion

        #region Constructor

        [ImportingConstructor]
        public WasherAddEditViewModel(
            ISettingsManagementDataService washerManDataService,
            IWasherNameValidator washerNameValidator,
            IWasherExternalNameValidator washerExternalNameValidator,
            ILookupsDataService lookupsDataService)
        {
            _washingManDataService = washerManDataService;
            _lookupsDataService = lookupsDataService;
            
            // Uses CanValidateExternalRef as the can-execute predicate, so the button greys out
            // while the reference is empty.
            _validateCommand = new DelegateCommand(ValidateExternalRef, CanValidateExternalRef);
            
            _clearExternalSystemCommand = new DelegateCommand(ClearSelectedExternalSystem);

            _selectValidationRatingsCommand = new DelegateCommand(ShowValidationRatings);

            _selectValidationSitesCommand = new DelegateCommand(ShowValidationSites);

            _selectedItemRequest = new InteractionRequest<Confirmation>();

            // SettingService is read from the base class here, so it must be available before the
            // constructor body runs.
            Validator = new WasherValidator(SettingService, washerNameValidator, washerExternalNameValidator);
        }

        #endregion

        #region Public Properties

        public ICommand ValidateCommand
        {
            get { return _validateCommand; }
        }

        public ICommand ClearExternalSystemCommand
        {
            get { return _clearExternalSystemCommand; }
        }

        public ICommand SelectValidationRatingsCommand
        {
            get { return _selectValidationRatingsCommand; }
        }

        public ICommand SelectValidationSitesCommand
        {
            get { return _selectValidationSitesCommand; }
        }

        /// <summary>
        /// Bound to the visibility of the multi-cart-load option; only SetWasherType changes it.
        /// </summary>
        public bool ShowMultipleCartLoadOption
        {
            get
            {
                return _showMultipleCartLoadOption;
            }
            set
            {
                if (_showMultipleCartLoadOption != value)
                {
                    _showMultipleCartLoadOption = value;
                    RaisePropertyChanged(() => ShowMultipleCartLoadOption);
                }
            }
        }

        /// <summary>
        /// Read-only and taken from AuthorizationService, so no change notification is ever raised
        /// for it.
        /// </summary>
        public bool ShowMachineProgram
        {
            get
            {
                return AuthorizationService.HasMachineProgramFunction;
            }
        }

        /// <summary>
        /// Cleared when IsTunnel is set and restored when it is unset; after an edit loads it is
        /// set to the opposite of Model.IsTunnel.
        /// </summary>
        public bool EnableMachineProgram
        {
            get
            {
                return _enableMachineProgram;
            }
            set
            {
                if (_enableMachineProgram != value)
                {
                    _enableMachineProgram = value;
                    RaisePropertyChanged(() => EnableMachineProgram);
                }
            }
        }

        /// <summary>
        /// The only precondition for a check is a reference that is neither null nor whitespace;
        /// the choice of system is tested inside ValidateExternalRef.
        /// </summary>
        public bool CanValidateExternalRef()
        {
            return !string.IsNullOrWhiteSpace(Model.ExternalMachineReference);
        }

        /// <summary>
        /// Sends a status request for IPR or an IP check for Trophon; if neither is selected,
        /// nothing is sent. Results arrive in the response callbacks, not as a return value.
        /// </summary>
        public void ValidateExternalRef()
        {
            if (!CanValidateExternalRef())
                throw new InvalidOperationException();

            // The IPR path passes the reference as MachineId; the Trophon path passes it as
            // IpAddress.
            if (IPRSelected)
            {
                DataService.DispatchRequest<GetMachineStatusRequest, GetMachineStatusResponse>(
                    new GetMachineStatusRequest() { MachineId = Model.ExternalMachineReference },
                    response =>
                    {
                        var title = "IPR Machine Validation Result";
                        var message = "The IPR machine check was successful.";

                        // A multi-chamber reply names the chamber count, for example "with 4
                        // chambers"; a tunnel washer that IPR reports as single-chamber gets a
                        // warning text instead.
                        if (response.IprMachineStatusResult.IsMultiChamber)
                        {
                            message = string.Format("The IPR machine check was successful.{0}{0}Please note this is a multi chamber machine on IPR.,{0}with {1} chambers.", Environment.NewLine, response.IprMachineStatusResult.ChamberCount);
                        }
                        else if (Model.IsTunnel)
                        {
                            message = string.Format("The IPR machine check was successful.{0}{0}Please note this is NOT a multi chamber machine on IPR", Environment.NewLine);
                        }

                        // A non-empty failure message replaces whichever success text was built
                        // above, so a failure is never shown as a success.
                        if (!string.IsNullOrEmpty(response.IprMachineStatusResult.RequestFailureMessage))
                        {
                            message = "The IPR machine check failed." + Environment.NewLine +
                                          Environment.NewLine + response.IprMachineStatusResult.RequestFailureMessage;
                        }

                        RaiseNotificationRequest(title, message);
                    });
            }
            else if (TrophonSelected)
            {
                // The reply's Entity goes to OnValidateIpAddress, which may ask to update the
                // cycle number.
                DataService.DispatchRequest<ValidateTrophonIPRequest, ValidateTrophonIPResponse>(
                    new ValidateTrophonIPRequest() { IpAddress = Model.ExternalMachineReference },
                    response => OnValidateIpAddress(response.Entity));
            }
        }

        /// <summary>
        /// Recomputes every flag that depends on the selected external system; it is called after
        /// the system list loads and on each change of ExternalSystemId.
        /// </summary>
        private void CheckIfValidationAllowed()
        {
            //cleanup external system from disabled lookup data
            if (ExternalSystemId.HasValue && !_externalSystemList.Any(x => x.Id == ExternalSystemId.Value))
                ExternalSystemId = null;

            // A system counts as selected only when its lookup name matches and its Id equals the
            // model's ExternalSystemId; a null id matches nothing, so both flags become false.
            IPRSelected = _externalSystemList.Any(x => x.Name == LookupNameEnum.IPR3 && x.Id == Model.ExternalSystemId);

            TrophonSelected = _externalSystemList.Any(x => x.Name == LookupNameEnum.IPR3_Trophon2 && x.Id == Model.ExternalSystemId);

            // Only IPR3 and IPR3_Trophon2 can be validated; any other external system leaves the
            // check hidden.
            ExternalIntegrationCanBeValidated = IPRSelected || TrophonSelected;

            // Relabels the reference field because a Trophon reference is an IP address.
            if (TrophonSelected)
            {
                ExternalMachineReferenceType = "IP Address";
            }
            else
            {
                ExternalMachineReferenceType = "External Machine Reference";
            }

            // Re-queried here because clearing a dropped system above can change whether
            // validation applies.
            _validateCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// On success, clears the failure flag and compares the device's cycle counter with the
        /// washer's Cycle; on failure, shows the error and then sets the failure flag.
        /// </summary>
        private void OnValidateIpAddress(TrophonBasicInfoDTO result)
        {
            if (result.Success)
            {
                HasExternalValidationFailed = false;

                string title = "Trophon Validation Result";
                string message = "Validation successful.";

                // Example: the device reports 120 while Cycle is 118, so the user is asked;
                // confirming sets Cycle to 121. When the values are equal, only the success notice
                // appears.
                if (result.CycleCounter != Cycle)
                {
                    string confirmationMessage = message + Environment.NewLine + Environment.NewLine + string.Format("The cycle number for this Trophon 2 is {0}, do you want to update the cycle number?", result.CycleCounter.ToString());

                    RaiseConfirmInteractionRequest(title, confirmationMessage, "Yes", "No", confirmed =>
                    {
                        if (confirmed)
                        {
                            // Stores one past the reported counter, not the counter itself.
                            Cycle = result.CycleCounter + 1;
                        }
                    });
                }
                else
                {
                    RaiseNotificationRequest(title, message);
                }
            }
            else
            {
                // The failure flag is set in the notification callback, so it changes only after
                // the dialog closes.
                RaiseNotificationRequest("Trophon Validation Error", result.ErrorMessage, () => HasExternalValidationFailed = true);
            }
        }

        /// <summary>
        /// Goes through the ExternalSystemId setter, so the validation flags and the field label
        /// are recomputed as well.
        /// </summary>
        public void ClearSelectedExternalSystem()
        {
            ExternalSystemId = null;
        }

        public string Name
        {
            get { return Model.Name; }
            set
            {
                if (Model.Name != value)
                {
                    Model.Name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }

        public string UniqueCode
        {
            get { return Model.UniqueCode; }
            set
            {
                if (Model.UniqueCode != value)
                {
                    Model.UniqueCode = value;
                    RaisePropertyChanged(() => UniqueCode);
                }
            }
        }

        /// <summary>
        /// Switching to tunnel defaults to 4 processing and 0 queue chambers when none are set, and
        /// turns off program-type selection and the machine program; switching back resets both
        /// chamber counts to 0 and enables the machine program.
        /// </summary>
        public bool IsTunnel
        {
            get { return Model.IsTunnel; }
            set
            {
                if (Model.IsTunnel != value)
                {
                    Model.IsTunnel = value;

                    if (Model.IsTunnel)
                    {
                        // Existing chamber counts are kept; only an unset count of 0 receives the
                        // default.
                        if(Model.NoOfProcessingChambers == 0)
                        {
                            NoOfProcessingChambers = 4;
                            NoOfQueueChambers = 0;
                        }

                        SelectProgramType = false;
                        EnableMachineProgram = false;

                    }
                    else
                    {
                        NoOfProcessingChambers = 0;
                        NoOfQueueChambers = 0;
                        EnableMachineProgram = true;
                    }

                    RaisePropertyChanged(() => IsTunnel);
                }
            }
        }

        public bool OutOfService
        {
            get { return Model.OutOfService; }
            set
            {
                if (Model.OutOfService != value)
                {
                    Model.OutOfService = value;
                    RaisePropertyChanged(() => OutOfService);
                }
            }
        }

        public int Cycle
        {
            get { return Model.Cycle; }
            set
            {
                if (Model.Cycle != value)
                {
                    Model.Cycle = value;
                    RaisePropertyChanged(() => Cycle);
                }
            }
        }

        public int NoOfProcessingChambers
        {
            get { return Model.NoOfProcessingChambers; }
            set
            {
                if (Model.NoOfProcessingChambers != value)
                {
                    Model.NoOfProcessingChambers = value;
                    RaisePropertyChanged(() => NoOfProcessingChambers);
                }
            }
        }

        /// <summary>
        /// Mapped to the model's QueueLength; when editing it is recomputed from the total and
        /// processing chamber counts.
        /// </summary>
        public int NoOfQueueChambers
        {
            get { return Model.QueueLength; }
            set
            {
                if (Model.QueueLength != value)
                {
                    Model.QueueLength = value;
                    RaisePropertyChanged(() => NoOfQueueChambers);
                }
            }
        }

        public int NoOfActiveSessions
        {
            get { return Model.NoOfActiveSessions; }
            set
            {
                if (Model.NoOfActiveSessions != value)
                {
                    Model.NoOfActiveSessions = value;
                    RaisePropertyChanged(() => NoOfActiveSessions);
                }
            }
        }

        public bool CycleImageRequired
        {
            get { return Model.CycleImageRequired; }
            set
            {
                if (Model.CycleImageRequired != value)
                {
                    Model.CycleImageRequired = value;
                    RaisePropertyChanged(() => CycleImageRequired);
                }
            }
        }

        public int MaxItems
        {
            get { return Model.MaxItems; }
            set
            {
                if (Model.MaxItems != value)
                {
                    Model.MaxItems = value;
                    RaisePropertyChanged(() => MaxItems);
                }
            }
        }

        public int MaxStockItems
        {
            get { return Model.MaxStockItems; }
            set
            {
                if (Model.MaxStockItems != value)
                {
                    Model.MaxStockItems = value;
                    RaisePropertyChanged(() => MaxStockItems);
                }
            }
        }

        public bool AllowCycleReset
        {
            get { return Model.AllowCycleReset; }
            set
            {
                if (Model.AllowCycleReset != value)
                {
                    Model.AllowCycleReset = value;
                    RaisePropertyChanged(() => AllowCycleReset);
                }
            }
        }

        public bool AllowMultipleCartLoad
        {
            get { return Model.AllowMultipleCartLoad; }
            set
            {
                if (Model.AllowMultipleCartLoad != value)
                {
                    Model.AllowMultipleCartLoad = value;
                    RaisePropertyChanged(() => AllowMultipleCartLoad);
                }
            }
        }

        public bool SelectProgramType
        {
            get { return Model.SelectProgramType; }
            set
            {
                if (Model.SelectProgramType != value)
                {
                    Model.SelectProgramType = value;
                    RaisePropertyChanged(() => SelectProgramType);
                }
            }
        }

        public bool UnloadToWashArea
        {
            get { return Model.UnloadToWashArea; }
            set
            {
                if (Model.UnloadToWashArea != value)
                {
                    Model.UnloadToWashArea = value;
                    RaisePropertyChanged(() => UnloadToWashArea);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> WasherTypeList
        {
            get { return _washerTypeList; }
            set
            {
                if (_washerTypeList != value)
                {
                    _washerTypeList = value;
                    RaisePropertyChanged(() => WasherTypeList);
                }
            }
        }

        /// <summary>
        /// A changed id re-runs SetWasherType before notifying, so type-driven flags are updated by
        /// the time the binding refreshes.
        /// </summary>
        public Guid WasherTypeId
        {
            get { return Model.WasherTypeId; }
            set
            {
                if (Model.WasherTypeId != value)
                {
                    Model.WasherTypeId = value;
                    SetWasherType();
                    RaisePropertyChanged(() => WasherTypeId);
                }
            }
        }

        public string ExternalMachineReference
        {
            get { return Model.ExternalMachineReference; }
            set
            {
                if (Model.ExternalMachineReference != value)
                {
                    Model.ExternalMachineReference = value;
                    RaisePropertyChanged(() => ExternalMachineReference);

                    // The validate command depends on this value being non-blank, so its enabled
                    // state is refreshed on every edit.
                    _validateCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool ExternalIntegration
        {
            get { return _externalIntegration; }
            set
            {
                if (_externalIntegration != value)
                {
                    _externalIntegration = value;
                    RaisePropertyChanged(() => ExternalIntegration);
                }
            }
        }

        public bool IPRSelected
        {
            get { return _iprSelected; }
            set
            {
                if (_iprSelected != value)
                {
                    _iprSelected = value;
                    RaisePropertyChanged(() => IPRSelected);
                }
            }
        }

        public bool TrophonSelected
        {
            get { return _trophonSelected; }
            set
            {
                if (_trophonSelected != value)
                {
                    _trophonSelected = value;
                    RaisePropertyChanged(() => TrophonSelected);
                }
            }
        }

        /// <summary>
        /// Also notifies AllowAdditionalLoadValidation because that property is computed from this
        /// flag.
        /// </summary>
        public bool IsTrolley
        {
            get { return _isTrolley; }
            set
            {
                if (_isTrolley != value)
                {
                    _isTrolley = value;
                    RaisePropertyChanged(() => IsTrolley);
                    RaisePropertyChanged(() => AllowAdditionalLoadValidation); 
                }
            }
        }

        /// <summary>
        /// Each change re-runs CheckIfValidationAllowed, which can set this property back to null
        /// when the id is not in the loaded list.
        /// </summary>
        public Guid? ExternalSystemId
        {
            get { return Model.ExternalSystemId; }
            set
            {
                if (Model.ExternalSystemId != value)
                {
                    Model.ExternalSystemId = value;

                    // Runs after the model is updated, because the check reads
                    // Model.ExternalSystemId.
                    CheckIfValidationAllowed();

                    RaisePropertyChanged(() => ExternalSystemId);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> ExternalSystemList
        {
            get { return _externalSystemList; }
            set
            {
                if (_externalSystemList != value)
                {
                    _externalSystemList = value;
                    RaisePropertyChanged(() => ExternalSystemList);
                }
            }
        }

        /// <summary>
        /// Bound to the visibility of the validate button; set only from CheckIfValidationAllowed.
        /// </summary>
        public bool ExternalIntegrationCanBeValidated
        {
            get
            {
                return _externalIntegrationCanBeValidated;
            }
            set
            {
                if (_externalIntegrationCanBeValidated != value)
                {
                    _externalIntegrationCanBeValidated = value;
                    RaisePropertyChanged(() => ExternalIntegrationCanBeValidated);
                }
            }
        }

        public string ExternalMachineReferenceType
        {
            get
            {
                return _externalMachineReferenceType;

            }
            set
            {
                if (_externalMachineReferenceType != value)
                {
                    _externalMachineReferenceType = value;
                    RaisePropertyChanged(() => ExternalMachineReferenceType);
                }
            }
        }

        /// <summary>
        /// Stored on the model; set by the Trophon IP check and cleared again when that check
        /// succeeds.
        /// </summary>
        public bool HasExternalValidationFailed
        {
            get { return Model.HasExternalValidationFailed; }
            set
            {
                if (Model.HasExternalValidationFailed != value)
                {
                    Model.HasExternalValidationFailed = value;
                    RaisePropertyChanged(() => HasExternalValidationFailed);
                    // Also refreshes bindings on ExternalMachineReference so the field reflects
                    // the new failure state.
                    RaisePropertyChanged(() => ExternalMachineReference);
                }
            }
        }

        /// <summary>
        /// Three-state: null means no matching-items rule. It is set to true when additional load
        /// validation is enabled and to null when it is disabled.
        /// </summary>
        public bool? AllowMatchingItems
        {
            get
            {
                return Model.AllowMatchingItems;
            }
            set
            {
                if (Model.AllowMatchingItems != value)
                {
                    Model.AllowMatchingItems = value;
                    RaisePropertyChanged(() => AllowMatchingItems);
                    RaisePropertyChanged(() => BlockMatchingItems);
                }
            }
        }

        /// <summary>
        /// The tri-state inverse of AllowMatchingItems, stored on the same model field: true gives
        /// false, false gives true and null stays null. Both properties are notified on every
        /// change.
        /// </summary>
        public bool? BlockMatchingItems
        {
            get
            {
                return (Model.AllowMatchingItems == null) ? null : !Model.AllowMatchingItems;
            }
            set
            {
                // Compares against the inverted value so that setting an equal value raises no
                // notifications.
                if (Model.AllowMatchingItems != ((value == null) ? null : !value))
                {
                    Model.AllowMatchingItems = (value == null) ? null : !value;
                    RaisePropertyChanged(() => AllowMatchingItems);
                    RaisePropertyChanged(() => BlockMatchingItems);
                }
            }
        }
        /// <summary>
        /// Additional load validation is offered only for non-trolley washers; WAHSER3600_PORTER is
        /// the only type that makes IsTrolley true.
        /// </summary>
        public bool AllowAdditionalLoadValidation
        {
            get
            {
                return !_isTrolley;
            }
        }
        /// <summary>
        /// Turning this off clears the matching-items rule and both the site and pack-rating
        /// selections; turning it on sets AllowMatchingItems to true.
        /// </summary>
        public bool EnableAdditionalLoadValidation
        {
            get
            {
                return Model.EnableAdditionalLoadValidation;
            }
            set
            {
                if (Model.EnableAdditionalLoadValidation != value)
                {
                    Model.EnableAdditionalLoadValidation = value;
                    RaisePropertyChanged(() => EnableAdditionalLoadValidation);

                    // Writes the model fields directly instead of using the property setters, so
                    // every dependent property is notified by hand.
                    if (!value)
                    {
                        Model.AllowMatchingItems = null;
                        Model.SiteValidations = null;
                        Model.PackRatingValidations = null;

                        RaisePropertyChanged(() => AllowMatchingItems);
                        RaisePropertyChanged(() => BlockMatchingItems);
                        RaisePropertyChanged(() => IsValidationRatingsSelected);
                        RaisePropertyChanged(() => IsValidationSitesSelected);
                    }
                    else
                    {
                        // Enabling starts from allowing matching items, so BlockMatchingItems
                        // reads false.
                        Model.AllowMatchingItems = true;
                        RaisePropertyChanged(() => AllowMatchingItems);
                        RaisePropertyChanged(() => BlockMatchingItems);
                    }
                }
            }
        }

        /// <summary>
        /// Taken from AuthorizationService; no change notification is ever raised for it.
        /// </summary>
        public bool IsMultiSite
        {
            get
            {
                return AuthorizationService.IsMultiSite;
            }
        }

        /// <summary>
        /// Exposed for the view's interaction trigger that displays the shared multi-select dialog.
        /// </summary>
        public IInteractionRequest SelectedItemRequest
        {
            get
            {
                return _selectedItemRequest;
            }
        }

        /// <summary>
        /// Shows the list as dialog content. When the dialog is confirmed, its content is cast back
        /// to the list and applied; a cancelled dialog leaves the model unchanged.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {           
            _selectedItemRequest.Raise(new Confirmation()
            {
                Title = title,
                Content = content
            },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                        HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                });
        }

        /// <summary>
        /// Routes on the picker that was opened last; any other value is ignored.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.ratings:
                    UpdateSelectedValidationRatings(response); break;
                case MultiSelectEnum.sites:
                    UpdateSelectedValidationSites(response); break;
                default: break;
            }
        }

        /// <summary>
        /// Marks which picker is open, then builds one selectable row per loaded pack rating and
        /// pre-ticks those already in the model.
        /// </summary>
        private void ShowValidationRatings()
        {
            _selectedItemEnum = MultiSelectEnum.ratings;

            List<SelectedItemViewModel> output = new List<SelectedItemViewModel>();

            // Throws if the pack ratings have not finished loading, because the list is only
            // assigned in syncPackRatings.
            foreach (var item in _packRatings)
            {
                SelectedItemViewModel vm = new SelectedItemViewModel(item);

                if (Model != null)
                {
                    if (Model.PackRatingValidations != null)
                    {
                        // Rows are pre-ticked by Contains against the model's list.
                        if (Model.PackRatingValidations.Contains(item))
                        {
                            vm.IsSelected = true;
                        }
                    }
                }

                output.Add(vm);
            }

            ShowMultiSelect(output, "Select Ratings");
        }

        /// <summary>
        /// Update selected list to the model
        /// </summary>
        /// <param name="response"></param>
        private void UpdateSelectedValidationRatings(List<SelectedItemViewModel> response)
        {
            // The model's list is replaced even when the response is null, in which case it ends
            // up empty.
            Model.PackRatingValidations = new List<LookupHeaderDTO>();
            // The selected-state notification is raised only when a response is given.
            if (response != null)
            {
                foreach (var item in response)
                {
                    if (item.IsSelected == true)
                    {
                        // Each ticked row is rebuilt as an active DTO; its Name is parsed
                        // case-insensitively into LookupNameEnum, and Enum.Parse throws when the
                        // text matches no member.
                        Model.PackRatingValidations.Add(new LookupHeaderDTO()
                        {
                            Id = item.Id,
                            Description = item.Description,
                            Name = (LookupNameEnum)Enum.Parse(typeof(LookupNameEnum), item.Name, true),
                            IsActive = true
                        });
                    }
                }

                RaisePropertyChanged(() => IsValidationRatingsSelected);
            }
        }

        /// <summary>
        /// To check and display labels based if this has a value in the model
        /// </summary>

        public bool IsValidationRatingsSelected
        {
            get
            {
                return (Model.PackRatingValidations != null && Model.PackRatingValidations.Count > 0);
            }
        }

        /// <summary>
        /// Same flow as the ratings picker, but over the loaded site locations and
        /// Model.SiteValidations.
        /// </summary>
        private void ShowValidationSites()
        {
            _selectedItemEnum = MultiSelectEnum.sites;

            List<SelectedItemViewModel> output = new List<SelectedItemViewModel>();

            foreach (var item in _siteLocations)
            {
                SelectedItemViewModel vm = new SelectedItemViewModel(item);

                if (Model != null)
                {
                    if (Model.SiteValidations != null)
                    {
                        if (Model.SiteValidations.Contains(item))
                        {
                            vm.IsSelected = true;
                        }
                    }
                }

                output.Add(vm);
            }

            ShowMultiSelect(output, "Select Sites");
        }

        /// <summary>
        /// Update selected list to the model
        /// </summary>
        /// <param name="response"></param>
        private void UpdateSelectedValidationSites(List<SelectedItemViewModel> response)
        {
            // Rebuilt from ticked rows only; each row becomes a new ForeignKeyItem carrying the
            // row's Id and Description.
            Model.SiteValidations = new List<ForeignKeyItem>();
            if (response != null)
            {
                foreach (var item in response)
                {
                    if (item.IsSelected == true)
                    {
                        Model.SiteValidations.Add(new ForeignKeyItem(item.Id, item.Description, true));
                    }
                }

                RaisePropertyChanged(() => IsValidationSitesSelected);
            }
        }

        /// <summary>
        /// To check and display labels based if this has a value in the model
        /// </summary>
        public bool IsValidationSitesSelected
        {
            get
            {
                return (Model.SiteValidations != null && Model.SiteValidations.Count > 0);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Copies the chosen lookup's name into Model.WasherType and applies per-type defaults. An
        /// id that is not in the list, or a lookup with no name, changes nothing.
        /// </summary>
        private void SetWasherType()
        {
            if (Model != null && Model.WasherTypeId != null && WasherTypeList != null)
            {
                // SingleOrDefault throws if two lookups share the id.
                var washerType = _washerTypeList.SingleOrDefault(x => x.Id == Model.WasherTypeId);
                if (washerType != null)
                {
                    if (washerType.Name.HasValue)
                    {
                        Model.WasherType = washerType.Name.Value;

                        switch (Model.WasherType)
                        {
                            // A trolley type turns off additional load validation, which also
                            // clears the matching rule and both selection lists, and hides the
                            // multi-cart option.
                            case LookupNameEnum.WAHSER3600_PORTER:
                                IsTrolley = true;
                                EnableAdditionalLoadValidation = false;
                                ShowMultipleCartLoadOption = false;
                                AllowMultipleCartLoad = false;
                                break;
                            // Unloading to the wash area is forced on, and multi-cart loading is
                            // off and hidden.
                            case LookupNameEnum.WASHER_8000:
                                IsTrolley = false;
                                ShowMultipleCartLoadOption = false;
                                AllowMultipleCartLoad = false;
                                UnloadToWashArea = true;
                                break;
                            // Only shows the multi-cart option; AllowMultipleCartLoad keeps its
                            // current value.
                            case LookupNameEnum.WASHER_3600:
                                IsTrolley = false;
                                ShowMultipleCartLoadOption = true;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

        #endregion

        #region WizardViewModel Overrides

        /// <summary>
        /// Reads the name list from the region context and enables the machine program before the
        /// base navigation runs, then refreshes the validate button state.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            NameList = GetDataFromRegionContext<IList<string>>();

            // When an existing washer is loaded, the edit response handler later sets this from
            // IsTunnel.
            EnableMachineProgram = true;

            base.OnNavigatedToView(navigationContext, callback);
            // Refreshed after base navigation so the button reflects the reference on the loaded
            // or default model.
            _validateCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region AddEditComponentViewModel<Washer> Overrides

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();

            Title = "Add Washer";
        }

        /// <summary>
        /// A new washer starts active, at cycle 1, non-tunnel with no chambers, and sits at the
        /// user's default site location.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new WasherFullDTO
            {
                IsActive = true,
                Cycle = 1,
                Name = string.Empty,
                IsTunnel = false,
                OutOfService = false,
                NoOfProcessingChambers = 0,
                QueueLength = 0,
                UniqueCode = string.Empty,
                IsCycleNumberReset = false,
                UnloadToWashArea = false,
                SiteLocationId = AuthorizationService.DefaultSiteLocationId
            };
        }

        /// <summary>
        /// Loads the washer asynchronously and replaces the model; callback runs only after the
        /// derived values below are set.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Washer";
            DataService.DispatchRequest<GetWasherRequest, WasherResponse>(new GetWasherRequest { EntityId = id },
                response =>
                {
                    Model = response.Entity;
                    // The service returns a total and a processing count, and the queue count is
                    // the difference; for example 6 total with 4 processing gives 2 queue
                    // chambers.
                    NoOfQueueChambers = Model.NoOfChambers - Model.NoOfProcessingChambers;
                    // Removes the washer's current name from the list received from the region
                    // context.
                    NameList.Remove(Model.Name);
                    // Tunnel washers have the machine program disabled, matching the IsTunnel
                    // setter.
                    EnableMachineProgram = !Model.IsTunnel;
                    callback();
                });
        }

        /// <summary>
        /// The required permission depends on the mode: CreateWasher when adding, UpdateWasher when
        /// editing.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            return !IsEditing ? PermissionEnum.CreateWasher : PermissionEnum.UpdateWasher;
        }

        protected override void DispatchSaveRequest(Action<WasherFullDTO> onSaved)
        {
            // Tags the save with the process name "AddEdit" before sending.
            Model.SaveProcess = "AddEdit";
            DataService.DispatchRequest<SaveWasherRequest, WasherResponse>(
                new SaveWasherRequest { Entity = Model }, response => onSaved(response.Entity));
        }

        /// <summary>
        /// Runs the WasherValidator with no member selector and passes the name of
        /// ValidationLevel.None as the rule-set string.
        /// </summary>
        protected override ValidationResult Validate()
        {
            return Validator.Validate(Model, (IValidatorSelector)null, ValidationLevel.None.ToString());
        }

        #endregion

        /// <summary>
        /// Queues four lookup loads after the base ones; each result is handed to its sync handler
        /// below.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            // Washer types come from the settings service; the other three lists come from the
            // lookups service.
            AddAsyncInitAction(_washingManDataService.GetWasherTypes, syncWasherTypes);
            AddAsyncInitAction(_lookupsDataService.GetActiveExternalSystems, syncExternalSystems);
            AddAsyncInitAction(callback => _lookupsDataService.GetAllPackRatings(callback, false), syncPackRatings);
            AddAsyncInitAction(callback => _lookupsDataService.GetAllProcessingSiteLocations(callback, false), syncSites);
        }

        #region Response Handlers

        /// <summary>
        /// When editing, makes sure the saved type appears in the list and applies its defaults;
        /// when adding, picks the type with the lowest SortOrder.
        /// </summary>
        private void syncWasherTypes(IList<LookupHeaderDTO> list)
        {
            WasherTypeList = new ObservableCollection<LookupHeaderDTO>(list);
            if (IsEditing)
            {
                // Passes the model's type id so it can be added to the list if missing, then
                // re-notifies WasherTypeId so the selector shows it.
                WasherTypeList.AddDtoIfNotInList(Model.WasherTypeId, () =>
                {
                    RaisePropertyChanged(() => WasherTypeId);
                });
                SetWasherType();
            }
            else
            {
                // Ordered by SortOrder; for example sort orders 3, 1 and 2 select the entry with
                // 1. An empty list leaves the type unset.
                var firstLookup = list.OrderBy(x => x.SortOrder).FirstOrDefault();
                if (firstLookup != null)
                {
                    // The setter already runs SetWasherType when the id changes; the explicit call
                    // that follows also covers the case where the id was already equal.
                    WasherTypeId = firstLookup.Id;
                    SetWasherType();
                }
            }
        }

        /// <summary>
        /// Sorted by description; external integration is shown only when at least one active
        /// system exists.
        /// </summary>
        private void syncExternalSystems(IList<LookupHeaderDTO> list)
        {
            ExternalSystemList = new ObservableCollection<LookupHeaderDTO>(list.OrderBy(x => x.Description));
            ExternalIntegration = ExternalSystemList.Any();

            // Runs after the list is assigned because it reads the list, and it clears a saved
            // system id that is no longer in it.
            CheckIfValidationAllowed();
        }

        /// <summary>
        /// Only stored for the ratings picker, sorted by description; nothing is bound to it
        /// directly.
        /// </summary>
        private void syncPackRatings(IList<LookupHeaderDTO> list)
        {
            _packRatings = new List<LookupHeaderDTO>(list.OrderBy(x => x.Description));
        }

        /// <summary>
        /// Only stored for the sites picker, sorted by description.
        /// </summary>
        private void syncSites(IList<ForeignKeyItem> list)
        {
            _siteLocations = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
        }

        #endregion

        /// <summary>
        /// Identifies the picker whose result the shared dialog callback should apply.
        /// </summary>
        private enum MultiSelectEnum
        {
            ratings,
            sites
        }
    }
}
