/*
 * Lists washers from a search and exposes the commands that act on that list or on the selected
 * washer, as a Prism view model that MEF composes. A search sends the current filter, pinned to
 * the user's default site location, and the base class fills Results and the selection from the
 * response. Navigation commands open popup views and pass a UriQuery and, for add, edit and cycle
 * adjustment, the names already in Results. Status commands first ask for a reason in a quick-text
 * dialog, then send a request and search again when a non-null response arrives. Most execute
 * methods check their can-execute predicate again and throw InvalidOperationException when it
 * fails.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Logging;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.SettingsManagement.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.Exceptions;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Washer;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;
using StatusEnum = SyvaVan.Common.Enums.TrackedEntityStatusEnum;
using Regions = SyvaVan.Client.Infrastructure.RegionNames;
using SyvaVan.Client.Infrastructure;
using Microsoft.Practices.Prism;

#endregion


namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Registered with MEF under IWasherManagementViewModel; KeepAlive = false tells Prism not to
    /// keep the view alive in its region once it is navigated away from.
    /// </summary>
    [Export(typeof(IWasherManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class WasherManagementViewModel : SearchResultsViewModel<WasherFilterDTO, WasherHeaderDTO>, IWasherManagementViewModel
    {
        #region fileds
        private DelegateCommand _addCommand;
        private DelegateCommand _editCommand;
        private DelegateCommand _printBarcodeCommand;

        private DelegateCommand _outOfServiceCommand;
        private DelegateCommand _putInServiceCommand;
        private DelegateCommand _filterCommand;

        private DelegateCommand _AdjustCyclesCommand;
        private DelegateCommand _displayOrderCommand;
        private DelegateCommand _resetCycleCommand;
        /// <summary>
        /// Interaction request exposed to the view through PrintBarcodeRequest.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _printBarcode;
        private DelegateCommand _manageNotesCommand;
        private DelegateCommand _manageFailureNotesCommand;
        /// <summary>
        /// MEF sets this import after the constructor has run, so it can be used in command
        /// handlers but not in the constructor.
        /// </summary>
        [Import]
        public ISettingManagementPrintService SettingManagementPrintService { get; set; }
        #endregion


        /// <summary>
        /// Pairs each command with its predicate; the predicates are evaluated whenever the view
        /// queries CanExecute, including after the RaiseCanExecuteChanged calls in
        /// OnSelectedResultChanged and AfterResultsSet.
        /// </summary>
        [ImportingConstructor]
        public WasherManagementViewModel()
        {
            _addCommand = new DelegateCommand(Add, CanAdd);
            _editCommand = new DelegateCommand(Edit, CanEdit);
            _printBarcodeCommand = new DelegateCommand(PrintBarcode, CanPrint);
            _outOfServiceCommand = new DelegateCommand(OutOfService, CanOutOfService);
            _putInServiceCommand = new DelegateCommand(PutInService, CanPutInService);
            _filterCommand = new DelegateCommand(FilterWasher);
            _AdjustCyclesCommand = new DelegateCommand(AdjustCycles, CanAdjustCycles);
            _displayOrderCommand = new DelegateCommand(DisplayOrder, CanChangeDisplayOrder);
            _resetCycleCommand = new DelegateCommand(ResetCycle, CanResetCycle);
            _manageNotesCommand = new DelegateCommand(ManageNotes, CanManageNotes);
            _manageFailureNotesCommand = new DelegateCommand(ManageFailureNotes, CanManageFailureNotes);
            _printBarcode = new InteractionRequest<Confirmation>();
        }

        public ICommand DisplayOrderCommand
        {
            get
            {
                return _displayOrderCommand;
            }
        }
        public ICommand ResetCycleCommand
        {
            get
            {
                return _resetCycleCommand;
            }
        }
        /// <summary>
        /// Depends only on permission, so it is not refreshed when the selection or results change.
        /// </summary>
        public ICommand ManageNotesCommand { get { return _manageNotesCommand; } }
        public ICommand ManageFailureNotesCommand 
        { 
            get 
            { 
                return _manageFailureNotesCommand; 
            } 
        }

        public override string Title
        {
            // Fixed title shown for this view.
            get { return "Washer Management"; }
        }

        #region Add Command

        /// <summary>
        /// Used for adding a new washer
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                return _addCommand;
            }
        }

        /// <summary>
        /// Gets a value determining if the command can be executed
        /// </summary>
        /// <remarks>
        /// The command can be executed if the user has the appropriate permission
        /// </remarks>
        /// <returns></returns>
        private bool CanAdd()
        {
            // Depends only on permission, not on the selection, so adding is possible even with an
            // empty result list.
            return AuthorizationService.HasPermission(PermissionEnum.MaintainWasher);
        }

        /// <summary>
        /// Backing method for the add command
        /// </summary>
        private void Add()
        {
            // Guards against the command being invoked directly while its predicate is false.
            if (CanAdd() == false)
                throw new InvalidOperationException();

            // Collects the names in the current result set only, so the add/edit popup can check a
            // new name against them; washers excluded by the current filter are not in this list.
            IList<string> existingNames = Results.Select(i => i.Name).ToList();

            // Leaving out the "id" query parameter is what the add/edit view uses to tell add mode
            // from edit mode.
            NavigateToView(Regions.PopupRegion, ViewNames.WasherAddEditView, parameter: existingNames); // No ID to indicate add mode
        }

        #endregion

        #region Filter Command

        /// <summary>
        /// Command to filter Washer
        /// </summary>
        public ICommand FilterCommand
        {
            get
            {
                return _filterCommand;
            }
        }

        /// <summary>
        /// Handles filtering washes
        /// </summary>
        private void FilterWasher()
        {
            // Opens the filter popup with the current Filter, so the popup starts from the
            // criteria in use.
            NavigateToView(Regions.PopupRegion, ViewNames.WasherFilterView, parameter: Filter);
        }
        #endregion

        #region Print Barcode Command

        /// <summary>
        /// Command used to print barcode for washer
        /// </summary>
        public ICommand PrintBarcodeCommand
        {
            get
            {
                return _printBarcodeCommand;
            }
        }

        /// <summary>
        /// Indicates if the Barcode Print command can be executed
        /// </summary>
        /// <returns></returns>
        private bool CanPrint()
        {
            // Checks only SelectedResult, while GetBarcodeList reads SelectedResults, so with a
            // multi-selection the state of the other selected items does not affect whether
            // printing is allowed.
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.PrintBarcode);
        }

        /// <summary>
        /// Handles Print barcode processes
        /// </summary>
        private void PrintBarcode()
        {
            if (CanPrint() == false)
                throw new InvalidOperationException();


            // Sends one list holding every selected washer to the print service in a single call.
            SettingManagementPrintService.PrintBarcode(GetBarcodeList());
        }

        /// <summary>
        /// Builds one DTO per selected washer; for example, two selected washers give two entries,
        /// each with its own UniqueCode and Name and the Type "Washer" taken from the enum member
        /// name.
        /// </summary>
        private IList<PrintBarcodeDTO> GetBarcodeList()
        {
            IList<PrintBarcodeDTO> printBarcode = new List<PrintBarcodeDTO>();
            foreach (var s in SelectedResults)
            {
                PrintBarcodeDTO barcode = new PrintBarcodeDTO
                {
                    UniqueCode = s.UniqueCode,
                    Name = s.Name,
                    Type = PrintEntityTypeEnum.Washer.ToString()
                };
                printBarcode.Add(barcode);
            }

            return printBarcode;
        }
        #endregion

        #region Edit Command
        /// <summary>
        /// Used for editing an existing washer
        /// </summary>
        public ICommand EditCommand
        {
            get
            {
                return _editCommand;
            }
        }

        /// <summary>
        /// Gets a value determining if the command can be executed
        /// </summary>
        /// <remarks>
        /// The command can be executed if the user has the appropriate permission and has a selected item
        /// </remarks>
        /// <returns></returns>
        private bool CanEdit()
        {
            // Editing needs a selected, active washer and the ModifyWasher permission.
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.ModifyWasher);
        }

        /// <summary>
        /// Backing method for the edit command
        /// </summary>
        private void Edit()
        {
            if (CanEdit() == false)
                throw new InvalidOperationException();

            UriQuery parameters = new UriQuery();

            // Passing the id switches the shared add/edit view into edit mode for this washer.
            parameters.Add("id", SelectedResult.Id.ToString());

            // The name list still includes the edited washer's own name, as it is taken from all
            // of Results.
            IList<string> existingNames = Results.Select(i => i.Name).ToList();

            NavigateToView(Regions.PopupRegion, ViewNames.WasherAddEditView, parameters, existingNames);
        }
        #endregion

        /// <summary>
        /// Reordering needs at least one result, so it is re-evaluated in AfterResultsSet rather
        /// than on selection change.
        /// </summary>
        private bool CanChangeDisplayOrder()
        {
            return this.Results != null && this.Results.Count > 0 && this.AuthorizationService.HasPermission(PermissionEnum.ModifyDisplayOrder);
        }

        private void DisplayOrder()
        {
            if (this.CanChangeDisplayOrder() == false)
                throw new InvalidOperationException();

            UriQuery parameters = new UriQuery();
            // FromFunction tells the shared display-order view which entity type to reorder.
            parameters.Add("FromFunction", TrackedEntityTypeEnum.Washer.ToString());
            // Passes null as the navigation payload, since the display-order view needs only the
            // query parameters.
            this.NavigateToView(Regions.PopupRegion, ViewNames.DisplayOrderView, parameters, null);
        }

        private bool CanResetCycle()
        {
            // Enabled when any result allows a cycle reset, independent of which washer is
            // selected; the popup then manages resets on its own.
            return this.Results != null && this.Results.Any(x => x.AllowCycleReset) && this.AuthorizationService.HasPermission(PermissionEnum.ResetWasherCycle);
        }

        private void ResetCycle()
        {
            if (this.CanResetCycle() == false)
                throw new InvalidOperationException();

            this.NavigateToView(Regions.PopupRegion, ViewNames.WasherCycleResetManagementView);
        }

        /// <summary>
        /// Public predicate depending only on the MaintainWasherNote permission; ManageNotes opens
        /// its popup without checking it again.
        /// </summary>
        public bool CanManageNotes()
        {
            return this.AuthorizationService.HasPermission(PermissionEnum.MaintainWasherNote);
        }

        private void ManageNotes()
        {
            this.NavigateToView(Regions.PopupRegion, ViewNames.WasherNoteManagementView);
        }
        /// <summary>
        /// Same pattern as CanManageNotes, using the failure-note permission.
        /// </summary>
        public bool CanManageFailureNotes()
        {
            return this.AuthorizationService.HasPermission(PermissionEnum.MaintainWasherFailureNote);
        }
        private void ManageFailureNotes()
        {
            this.NavigateToView(Regions.PopupRegion, ViewNames.WasherFailureNoteManagementView);
        }
        #region Deactivate Command
        #region Overrides

        /// <summary>
        /// Gets a value determining if the command can be executed
        /// </summary>
        /// <remarks>
        /// The command can be executed if the following criteria are met:
        /// 1) a record is selected
        /// 2) record is active
        /// 3) the washer status allows deactivation
        /// 4) the user has the appropriate permission
        /// </remarks>
        /// <returns></returns>
        protected override bool CanDeactivate()
        {
            // Deactivation is allowed only for an active washer whose status is Processed,
            // Completed or Rejected; for example, a washer in the Available status fails this
            // check even with the permission.
            return SelectedResult != null && SelectedResult.IsActive
                            && (SelectedResult.Status == StatusEnum.Processed ||
                                SelectedResult.Status == StatusEnum.Completed ||
                                SelectedResult.Status == StatusEnum.Rejected)
                            && AuthorizationService.HasPermission(PermissionEnum.DeactivateWasher);
        }
        protected override void DispatchDeactivateRequest()
        {
            // The reason prompt is limited to 50 characters; the request goes out only when the
            // user confirms.
            RaiseQuickTextRequest("Enter Reason",
                new QuickTextDTO()
                {
                    UserPrompt = "Please enter the reason for deactivating the Washer",
                    MaxQuickTextLength = 50,
                    QuickText = string.Empty
                },
                (bool confirmed, QuickTextDTO content) =>
                {
                    if (confirmed)
                    {
                        // SelectedResult is read when the dialog callback runs, so the washer that
                        // is deactivated is whichever one is selected at confirmation time.
                        DataService.DispatchRequest<RemoveWasherRequest, EmptyResponse>(
                            new RemoveWasherRequest()
                            {
                                EntityId = SelectedResult.Id,
                                DeactivationReason = content.QuickText
                            },
                            OnDispatchedDeactivateRequest);
                    }
                });
        }

        /// <summary>
        /// Gets a value determining if the command can be executed
        /// </summary>
        /// <remarks>
        /// The command can be executed if the following criteria are met:
        /// 1) User has a selection
        /// 2) Record is inactive
        /// 3) User has the appropriate permission
        /// </remarks>
        /// <returns></returns>
        protected override bool CanActivate()
        {
            // Activation is the inverse case: a selected washer that is inactive, plus the
            // ActivateWasher permission.
            return SelectedResult != null && SelectedResult.IsActive == false && AuthorizationService.HasPermission(PermissionEnum.ActivateWasher);
        }

        /// <summary>
        /// Dispatches the request to Activate WasherDTO
        /// </summary>
        /// <param name="callback"></param>
        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            // Wraps the base-class callback so the base class handles the response once recovery
            // completes.
            DataService.DispatchRequest<RecoverWasherRequest, EmptyResponse>(
               new RecoverWasherRequest()
               {
                   EntityId = SelectedResult.Id,
               },
               (response) => callback(response));
        }

        #endregion
        #endregion

        #region OOS Command

        /// <summary>
        /// Command for reporting a washer out of service
        /// </summary>
        public ICommand OutOfServiceCommand
        {
            get
            {
                return _outOfServiceCommand;
            }
        }

        /// <summary>
        /// Backing method for OutOfService command
        /// </summary>
        private void OutOfService()
        {
            // Rechecks the predicate before prompting, so an invocation that bypasses the UI still
            // cannot set an invalid washer out of service.
            if (CanOutOfService() == false)
                throw new InvalidOperationException();

            DispatchOutOfServiceRequest();
        }

        /// <summary>
        /// Determines if the command can be executed.
        /// </summary>
        /// <returns></returns>
        protected bool CanOutOfService()
        {
            // A washer can be set out of service only if it is active, not already out of service
            // and not currently loaded.
            return SelectedResult != null && SelectedResult.IsActive && SelectedResult.OutOfService == false && !SelectedResult.IsLoaded && AuthorizationService.HasPermission(PermissionEnum.WasherOutOfService);
        }

        /// <summary>
        /// Dispatches a request to set the status to OOS
        /// </summary>
        protected void DispatchOutOfServiceRequest()
        {

            // Unlike the return-to-service prompt, this reason is required, as IsTextOptional is
            // not set.
            RaiseQuickTextRequest("Enter Reason",
                 new QuickTextDTO()
                 {
                     UserPrompt = "Please enter the reason for putting this washer Out Of Service",
                     MaxQuickTextLength = 50,
                     QuickText = string.Empty
                 },
                 (bool confirmed, QuickTextDTO content) =>
                 {
                     if (confirmed)
                     {
                         // The entered text goes into DeactivationReason; the id is read from
                         // SelectedResult when the user confirms.
                         DataService.DispatchRequest<OutOfServiceRequest, EmptyResponse>(new OutOfServiceRequest()
                         {
                             EntityId = SelectedResult.Id,
                             DeactivationReason = content.QuickText
                         }, (response) => OnDispatchOutOfServiceRequest(response));
                     }
                 });
        }

        /// <summary>
        /// Handles the response to the request to set a washer out of service
        /// </summary>
        /// <param name="response"></param>
        protected void OnDispatchOutOfServiceRequest(EmptyResponse response)
        {
            // A null response means nothing is refreshed; otherwise the search reruns so the
            // status and command states reflect the change.
            if (response != null)
            {
                Search();
            }
        }
        #endregion

        #region PTC Command

        /// <summary>
        /// Command for bring a washer back into service
        /// </summary>
        public ICommand PutInServiceCommand
        {
            get
            {
                return _putInServiceCommand;
            }
        }

        /// <summary>
        /// Backing method for the PutInService command
        /// </summary>
        private void PutInService()
        {
            if (CanPutInService() == false)
                throw new InvalidOperationException();

            // Acts as both confirmation and note entry; IsTextOptional lets the user confirm with
            // an empty note.
            RaiseQuickTextRequest("Return to service?",
                new QuickTextDTO()
                {
                    UserPrompt = "Are you sure you wish to return selected washer to service?" + Environment.NewLine + "Enter optional note here",
                    MaxQuickTextLength = 50,
                    QuickText = string.Empty,
                    IsTextOptional = true
                },
                (bool confirmed, QuickTextDTO content) =>
                {
                    if (confirmed)
                    {
                        // Only a confirmed dialog sends the request; cancelling leaves the washer
                        // out of service.
                        DispatchPutInServiceRequest(content.QuickText);
                    }
                });
        }

        /// <summary>
        /// Determines if the command can be executed.
        /// </summary>
        /// <returns></returns>
        protected bool CanPutInService()
        {
            // Mirrors CanOutOfService: only an active washer that is currently out of service can
            // return, with no check on whether it is loaded.
            return SelectedResult != null && SelectedResult.IsActive
                && SelectedResult.OutOfService && AuthorizationService.HasPermission(PermissionEnum.WasherClearOutOfService);
        }

        /// <summary>
        /// Dispatches a request to remove the OOS status
        /// </summary>
        protected void DispatchPutInServiceRequest(string reason)
        {
            // Reason may be an empty string when the user leaves the optional note blank.
            DataService.DispatchRequest<PutInServiceRequest, EmptyResponse>(new PutInServiceRequest()
            {
                EntityId = SelectedResult.Id,
                Reason = reason
            },
                (response) => OnDispatchPutInServiceRequest(response));

        }

        /// <summary>
        /// Handles the response to the request to remove the out of service status
        /// </summary>
        /// <param name="response"></param>
        protected void OnDispatchPutInServiceRequest(EmptyResponse response)
        {
            // As with the out-of-service response, only a non-null response triggers a fresh
            // search.
            if (response != null)
            {
                Search();
            }
        }

        #endregion
        /// <summary>
        /// Prism DelegateCommand does not requery on its own, so each command whose predicate reads
        /// the selection must be told to re-evaluate; without this the buttons keep their old
        /// enabled state.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            _outOfServiceCommand.RaiseCanExecuteChanged();
            _putInServiceCommand.RaiseCanExecuteChanged();
            _editCommand.RaiseCanExecuteChanged();
            _printBarcodeCommand.RaiseCanExecuteChanged();
            _AdjustCyclesCommand.RaiseCanExecuteChanged();
            // Reset-cycle does not read the selection, but refreshing it here is harmless and
            // keeps it current.
            _resetCycleCommand.RaiseCanExecuteChanged();
        }

        #region Search
        #region Overrides

        /// <summary>
        /// Dispatches a request to get washers given the current filter
        /// </summary>
        /// <param name="callback"></param>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<WasherHeaderDTO>> callback)
        {
            // Overwrites any site location in the filter with the user's default before every
            // search, so results stay limited to that site.
            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;

            // The request and response types are inferred from the lambda parameter;
            // WasherSearchResponse is passed to a callback that takes
            // SearchEntityResponse<WasherHeaderDTO>.
            DataService.DispatchRequest(
               new SearchWasherRequest()
               {
                   EntityFilter = Filter,
               },
               (WasherSearchResponse response) => callback(response));
        }

        /// <summary>
        /// Performs additional after search actions
        /// </summary>
        protected override void AfterResultsSet()
        {
            // Runs once the base class has stored new results; the display-order and reset-cycle
            // predicates read Results, so they are re-evaluated here.
            base.AfterResultsSet();

            _displayOrderCommand.RaiseCanExecuteChanged();
            _resetCycleCommand.RaiseCanExecuteChanged();
        }
        #endregion
        #endregion
        /// <summary>
        /// Exposes the barcode interaction request so the view can bind an interaction trigger to
        /// it.
        /// </summary>
        public IInteractionRequest PrintBarcodeRequest
        {
            get
            {
                return this._printBarcode;
            }
        }
        #region AdjustCycles

        public ICommand AdjustCyclesCommand
        {
            get
            {
                return _AdjustCyclesCommand;
            }
        }

        private bool CanAdjustCycles()
        {
            // Cycle adjustment needs an active washer in the Available status plus the
            // AdjustCycles permission.
            return SelectedResult != null && SelectedResult.IsActive && SelectedResult.Status == StatusEnum.Available && AuthorizationService.HasPermission(PermissionEnum.AdjustCycles);
        }

        private void AdjustCycles()
        {
            if (CanAdjustCycles() == false)
                throw new InvalidOperationException();

            UriQuery parameters = new UriQuery();

            parameters.Add("id", SelectedResult.Id.ToString());
            // The adjust-cycles view is shared between machine kinds; MachineType tells it this id
            // refers to a washer.
            parameters.Add("MachineType" , "Washer");
            IList<string>existingNames = Results.Select(i=>i.Name).ToList();

            // Passes the names from the current results, as add and edit do, together with the id
            // and machine type.
            NavigateToView(Regions.PopupRegion, ViewNames.MachineAdjustCyclesView, parameters, existingNames);
        }
        #endregion
    }
}
