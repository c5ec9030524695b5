/*
 * Backs a searchable list of autoclaves, turning toolbar commands into popup navigations or server
 * requests that depend on the current selection and the user's permissions. The base search view
 * model drives the list through overridden hooks: DispatchSearchRequest sends the filter, and
 * AfterResultsSet and OnSelectedResultChanged refresh which commands are enabled. Most commands
 * pair a guard that reads SelectedResult or Results with an execute method that re-runs the guard
 * and throws InvalidOperationException if it fails. Deactivating and taking out of service first
 * ask for a reason through RaiseQuickTextRequest, and putting back in service asks for an optional
 * note. Only when the user confirms is a request dispatched, and the out-of-service and
 * put-in-service paths then call Search on a non-null response to reload the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Requests.Autoclave;
using SyvaVan.Common.Responses.Autoclave;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Autoclave;
using SyvaVan.Common.TransferObjects.Report;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Printing.DataServices;
using AutoclaveStatusEnum = SyvaVan.Common.Enums.TrackedEntityStatusEnum;
using Constants = SyvaVan.Client.Infrastructure.RegionNames;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Exported to MEF under its interface, and with KeepAlive set to false Prism removes it from
    /// its region once it is navigated away from.
    /// </summary>
    [Export(typeof(IAutoclaveManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class AutoclaveManagementViewModel :
        SearchResultsViewModel<AutoclaveFilterDTO, AutoclaveHeaderDTO>, IAutoclaveManagementViewModel
    {
        #region Members

        /// <summary>
        /// Every command is built once in the constructor. The ones whose guards read the selection
        /// or the result list are re-evaluated by RaiseCanExecuteChanged in OnSelectedResultChanged
        /// or AfterResultsSet.
        /// </summary>
        private DelegateCommand _addCommand;
        private DelegateCommand _editCommand;
        private DelegateCommand _printBarcodeCommand;
        private DelegateCommand _outOfServiceCommand;
        private DelegateCommand _putInServiceCommand;
        private DelegateCommand _filterCommand;
        private DelegateCommand _AdjustCyclesCommand;
        private DelegateCommand _displayOrderCommand;
        private DelegateCommand _resetCycleCommand;
        private DelegateCommand _manageNotesCommand;
        private DelegateCommand _manageFailureNotesCommand;

        private readonly InteractionRequest<Confirmation> _printBarcode;

        #endregion

        #region Dependencies

        /// <summary>
        /// Set by MEF property injection after construction, so it must not be used in the
        /// constructor. PrintBarcode uses it only when labels go straight to a printer.
        /// </summary>
        [Import]
        public SyvaVan.Client.Modules.Printing.DataServices.IDirectPrintService DirectPrintService { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Each command is bound to its guard here, except the filter command, which has no guard
        /// and so can always execute.
        /// </summary>
        [ImportingConstructor]
        public AutoclaveManagementViewModel()
        {
            // Setup Commands
            _addCommand = new DelegateCommand(Add, CanAdd);
            _editCommand = new DelegateCommand(Edit, CanEdit);
            _printBarcodeCommand = new DelegateCommand(PrintBarcode, CanPrint);
            _outOfServiceCommand = new DelegateCommand(OutOfService, CanOutOfService);
            _putInServiceCommand = new DelegateCommand(PutInService, CanPutInService);
            _filterCommand = new DelegateCommand(FilterAutoclave);
            _AdjustCyclesCommand = new DelegateCommand(AdjustCycles, CanAdjustCycles);
            _displayOrderCommand = new DelegateCommand(DisplayOrder, CanChangeDisplayOrder);
            _resetCycleCommand = new DelegateCommand(ResetCycle, CanResetCycle);

            _manageNotesCommand = new DelegateCommand(ManageNotes, CanManageNotes);
            _manageFailureNotesCommand = new DelegateCommand(ManageFailureNotes, CanManageFailureNotes);

            _printBarcode = new InteractionRequest<Confirmation>();
        }

        #endregion

        #region Properties

        public ICommand DisplayOrderCommand
        {
            get { return _displayOrderCommand; }
        }

        public ICommand ResetCycleCommand
        {
            get { return _resetCycleCommand; }
        }

        public ICommand ManageNotesCommand
        {
            get { return _manageNotesCommand; }
        }

        public ICommand ManageFailureNotesCommand
        {
            get { return _manageFailureNotesCommand; }
        }



        public override string Title { get { return "Autoclave Management"; } }

        /// <summary>
        /// Execute Add command
        /// </summary>
        public ICommand AddCommand { get { return _addCommand; } }

        /// <summary>
        /// Check if add command can be executed
        /// </summary>
        /// <returns>true if authorized, else false</returns>
        private bool CanAdd()
        {
            // Depends only on the permission and not on the selection, which is why the add
            // command is not refreshed when the selection changes.
            return AuthorizationService.HasPermission(PermissionEnum.AutoclaveCreate);
        }

        /// <summary>
        /// Add a new Autoclave
        /// </summary>
        private void Add()
        {
            if (!CanAdd())
            {
                throw new InvalidOperationException();
            }

            // Collects the names currently held in Results and hands them to the add/edit popup as
            // its navigation argument. An empty list just yields an empty list.
            var currentAutoclaveNames = Results.Select(i => i.Name).ToList();

            NavigateToView(Constants.PopupRegion, "AutoclaveAddEditView", null, currentAutoclaveNames);
        }

        /// <summary>
        /// Execute Edit command
        /// </summary>
        public ICommand EditCommand { get { return _editCommand; } }

        /// <summary>
        /// Check if edit command can be executed
        /// </summary>
        /// <returns>true if authorized, else false</returns>
        private bool CanEdit()
        {
            // Editing needs an active selected autoclave, so an inactive one must be reactivated
            // before it can be edited.
            return SelectedResult != null && SelectedResult.IsActive &&
                   AuthorizationService.HasPermission(PermissionEnum.AutoclaveUpdate);
        }

        /// <summary>
        /// Edit an existing Autoclave
        /// </summary>
        private void Edit()
        {
            if (!CanEdit())
            {
                throw new InvalidOperationException();
            }

            // The selected id travels as the "id" query parameter, which is how this call differs
            // from Add's navigation to the same view.
            var parameters = new UriQuery {{"id", SelectedResult.Id.ToString()}};
            var othersAutoclaveName = Results.Select(i => i.Name).ToList();

            NavigateToView(Constants.PopupRegion, "AutoclaveAddEditView", parameters, othersAutoclaveName);
        }
        /// <summary>
        /// Execute Filter command
        /// </summary>
        public ICommand FilterCommand { get { return _filterCommand; } }

        /// <summary>
        /// Filter the search
        /// </summary>
        private void FilterAutoclave()
        {
            // The current Filter object is passed to the filter popup as its navigation argument.
            NavigateToView(Constants.PopupRegion, "AutoclaveFilterView", null, Filter);
        }

        /// <summary>
        /// Execute Print Barcode command
        /// </summary>
        public ICommand PrintBarcodeCommand { get { return _printBarcodeCommand; } }

        /// <summary>
        /// Check if print barcode command can be executed
        /// </summary>
        /// <returns>true if authorized, else false</returns>
        private bool CanPrint()
        {
            // Only SelectedResult is checked here, even though GetBarcodeList builds labels from
            // every entry in SelectedResults.
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.PrintBarcode);
        }

        /// <summary>
        /// Print a Barcode from the selected Autoclave
        /// </summary>
        private void PrintBarcode()
        {
            if (!CanPrint())
            {
                throw new InvalidOperationException();
            }

            // The printer service's default setting chooses the output: show the labels on screen
            // in a popup, or send them directly to the default tag printer.
            if (PrinterService.IsDefaultTagToScreen())
            {
                NavigateToView(Constants.PopupRegion, "DisplayBarcodeView", null, GetBarcodeList());
            }
            else
            {
                DirectPrintService.PrintBarcodeLabels(GetBarcodeList(), PrinterService.DefaultTagPrinter, false);
            }
            
        }

        /// <summary>
        /// Builds one label per entry in SelectedResults. For example, three selected autoclaves
        /// give three PrintBarcodeDTOs, each with its own UniqueCode and Name and all with Type
        /// "Autoclave".
        /// </summary>
        private IList<PrintBarcodeDTO> GetBarcodeList()
        {
            IList<PrintBarcodeDTO> barCodeList = new List<PrintBarcodeDTO>();
            foreach (var Autoclave in SelectedResults)
            {
                PrintBarcodeDTO printBarcodeAut = new PrintBarcodeDTO()
                {
                    UniqueCode = Autoclave.UniqueCode,
                    Name = Autoclave.Name,
                    Type = PrintEntityTypeEnum.Autoclave.ToString(),
                };
                barCodeList.Add(printBarcodeAut);
            }
            return barCodeList;
        }

        /// <summary>
        /// Check if an Autoclave can be deactivated
        /// </summary>
        /// <returns></returns>
        protected override bool CanDeactivate()
        {
            // Deactivation needs an active selection whose status is one of four values. An
            // autoclave in any other status, such as Disinfecting, returns false even when the
            // user holds the delete permission.
            if (SelectedResult != null && SelectedResult.IsActive)
            {
                if (SelectedResult.Status == AutoclaveStatusEnum.Available 
                    || SelectedResult.Status == AutoclaveStatusEnum.InUse 
                    || SelectedResult.Status == AutoclaveStatusEnum.Quarantined
                    || SelectedResult.Status == AutoclaveStatusEnum.Full)
                {
                    return AuthorizationService.HasPermission(PermissionEnum.AutoclaveDelete);
                }
            }
            return false;
        }


        /// <summary>
        /// Dispatch Remove<xyz>Request and invoke the OnDispatchedDeactivateRequest() method with the reult of
        /// the operation.
        /// </summary>
        protected override void DispatchDeactivateRequest()
        {
            // Asks for a reason of at most 50 characters. If the user cancels, nothing is sent and
            // the list is left as it is.
            RaiseQuickTextRequest("Enter Reason", new QuickTextDTO()
            {
                UserPrompt = "Please enter the reason for deactivating the Autoclave",
                MaxQuickTextLength = 50,
                QuickText = string.Empty
            },
                          (bool confirmed, QuickTextDTO content) =>
                          {
                              if (confirmed)
                              {
                                  // SelectedResult is read when the user confirms, not when the
                                  // prompt opens. The reply is passed to the base class's
                                  // OnDispatchedDeactivateRequest.
                                  DataService.DispatchRequest<RemoveAutoclaveRequest, EmptyResponse>(new RemoveAutoclaveRequest { EntityId = SelectedResult.Id, DeactivationReason = content.QuickText }, response => OnDispatchedDeactivateRequest(response));
                              }
                          });
        }

        /// <summary>
        /// Check if an Autoclave can be activated
        /// </summary>
        /// <returns></returns>
        protected override bool CanActivate()
        {
            // The mirror of deactivation: it applies only to an inactive selection and does not
            // look at status.
            return SelectedResult != null && !SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.AutoclaveReactivate);
        }

        /// <summary>
        /// Dispatch Recover<xyz>Request and invoke the OnDispatchedActivateRequest() method with the reult of
        /// the operation.
        /// </summary>
        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            // Unlike deactivation, this sends the request without a prompt and passes the reply
            // straight to the callback supplied by the base class.
            DataService.DispatchRequest<RecoverAutoclaveRequest, EmptyResponse>(new RecoverAutoclaveRequest { EntityId = SelectedResult.Id }, response => callback(response));
        }

        /// <summary>
        /// Execute Dispatch Out Of Service command
        /// </summary>
        public ICommand OutOfServiceCommand
        {
            get { return _outOfServiceCommand; }
        }

        /// <summary>
        /// Dispatch Out Of Service command
        /// </summary>
        private void OutOfService()
        {
            // Re-runs the guard, because the method can be called even if the command's enabled
            // state is out of date.
            if (!CanOutOfService())
            {
                throw new InvalidOperationException();
            }
            
            DispatchOutOfServiceRequest();
        }
        /// <summary>
        /// Check if an Autoclave can be Out Of Service
        /// </summary>
        protected bool CanOutOfService()
        {
            // Taking an autoclave out of service needs it to be active, not already out of service
            // and not loaded. A loaded autoclave keeps this command disabled.
            return SelectedResult != null && SelectedResult.IsActive && !SelectedResult.OutOfService && !SelectedResult.IsLoaded &&
                   AuthorizationService.HasPermission(PermissionEnum.AutoclaveOutOfService);
        }

        /// <summary>
        /// Dispatch OutOfService Request
        /// </summary>
        protected void DispatchOutOfServiceRequest()
        {
            // The entered text is sent as DeactivationReason on the OutOfServiceRequest. If the
            // prompt is cancelled, no request is made.
            RaiseQuickTextRequest("Enter Reason", new QuickTextDTO() { UserPrompt = "Please enter the reason for putting this Autoclave Out Of Service", MaxQuickTextLength = 50, QuickText = string.Empty },
            (bool confirmed, QuickTextDTO content) =>
            {
                if (confirmed)
                {
                    DataService.DispatchRequest<OutOfServiceRequest, EmptyResponse>(
                            new OutOfServiceRequest()
                            {
                                EntityId = SelectedResult.Id,
                                DeactivationReason = content.QuickText
                            },
                                response => OnDispatchOutOfServiceRequest(response));
                }
            });
        }
        /// <summary>
        /// Operation to perform after dispatching the Out Of Service request
        /// </summary>
        /// <param name="response"></param>
        protected void OnDispatchOutOfServiceRequest(EmptyResponse response)
        {

            // A null response leaves the list unchanged. Any other response triggers a new search
            // so the changed status shows.
            if (response != null)
            {
                this.Search();
            }
        }


        /// <summary>
        /// Execute Put In Service command
        /// </summary>
        public ICommand PutInServiceCommand
        {
            get { return _putInServiceCommand; }
        }

        /// <summary>
        /// Put In Service command
        /// </summary>
        private void PutInService()
        {
            if (!CanPutInService())
            {
                throw new InvalidOperationException();
            }
            
            // IsTextOptional lets the user confirm with an empty note, which is then sent as the
            // reason.
            RaiseQuickTextRequest("Return to service?", new QuickTextDTO() { UserPrompt = ("Are you sure you wish to return selected autoclave to service?" + Environment.NewLine + "Enter optional note here"), MaxQuickTextLength = 50, QuickText = string.Empty, IsTextOptional = true },
            (bool confirmed, QuickTextDTO content) =>
            {
                if (confirmed)
                {
                    DispatchPutInServiceRequest(content.QuickText);
                }
            });
        }

        /// <summary>
        /// Check if an Autoclave can be put In Service
        /// </summary>
        protected bool CanPutInService()
        {
            // The exact inverse of the out-of-service guard on the OutOfService flag, except that
            // being loaded does not matter here.
            return SelectedResult != null && SelectedResult.IsActive && SelectedResult.OutOfService &&
                   AuthorizationService.HasPermission(PermissionEnum.AutoclavePutInService);
        }

        /// <summary>
        /// Dispatch put in service request
        /// </summary>
        protected void DispatchPutInServiceRequest(string reason)
        {
            // Like the out-of-service path, this reads SelectedResult at dispatch time and
            // refreshes through Search when a response arrives.
            DataService.DispatchRequest<PutInServiceRequest, EmptyResponse>(
                new PutInServiceRequest() { EntityId = SelectedResult.Id, Reason = reason },
                    response => OnDispatchPutInServiceRequest(response));
        }

        /// <summary>
        /// Operation to perform after dispatching the Put In Service request
        /// </summary>
        /// <param name="response"></param>
        protected void OnDispatchPutInServiceRequest(EmptyResponse response)
        {

            // As with out of service, only a non-null response reloads the results.
            if (response != null)
            {
                this.Search();
            }
        }


        /// <summary>
        /// Execute AdjustCyclesView command
        /// </summary>
        public ICommand AdjustCyclesCommand { get { return _AdjustCyclesCommand; } }

        /// <summary>
        /// Check permission to execute command
        /// </summary>
        /// <returns></returns>
        private bool CanAdjustCycles()
        {
            // Cycle adjustment is offered only while the selected autoclave is active and in
            // Disinfecting status.
            return SelectedResult != null && SelectedResult.IsActive && SelectedResult.Status == AutoclaveStatusEnum.Disinfecting &&
                AuthorizationService.HasPermission(PermissionEnum.AutoclaveAdjust);
        }

        /// <summary>
        /// Adjust Cycle of Autoclave
        /// </summary>
        private void AdjustCycles()
        {
            if (!CanAdjustCycles())
            {
                throw new InvalidOperationException();
            }

            // The adjust-cycles view takes both the id and a MachineType value of "Autoclave" in
            // the query.
            var parameters = new UriQuery { { "id", SelectedResult.Id.ToString() } };
            parameters.Add("MachineType", "Autoclave");
            // The names of the listed autoclaves are passed as the navigation argument, as in Add
            // and Edit.
            var othersAutoclaveName = Results.Select(i => i.Name).ToList();

            NavigateToView(Constants.PopupRegion, "MachineAdjustCyclesView", parameters, othersAutoclaveName);
        }


        private bool CanChangeDisplayOrder()
        {
            // Depends on the result list rather than the selection, so it is refreshed in
            // AfterResultsSet. With no results, or before any search has set Results, it stays
            // disabled.
            return (Results != null && Results.Count > 0) && AuthorizationService.HasPermission(
    SyvaVan.Common.Enums.PermissionEnum.AutoclaveDisplayOrder);
        }

        private void DisplayOrder()
        {

            if (!CanChangeDisplayOrder())
            {
                throw new InvalidOperationException();
            }
            var parameters = new UriQuery();
            // Tells the display-order view which entity type to order, using the enum member's
            // name.
            parameters.Add("FromFunction", TrackedEntityTypeEnum.Autoclave.ToString());
            NavigateToView(Constants.PopupRegion, "DisplayOrderView", parameters, null);
        }




        /// <summary>
        /// Enabled when any listed autoclave allows a cycle reset, whatever is selected. For
        /// example, with five results of which one has AllowCycleReset set, the command is enabled
        /// as long as the permission is held.
        /// </summary>
        private bool CanResetCycle()
        {
            //check permission to reset cycle
            if(Results!=null && Results.Any(x=> x.AllowCycleReset))
            return AuthorizationService.HasPermission(PermissionEnum.AutoclaveCycleReset);
            // Reached when Results is null or no listed autoclave allows a reset.
            return false;
        }


        /// <summary>
        /// Click the Cycle Reset button and navigate to the Autoclave Cycle Reset Management
        /// </summary>
        private void ResetCycle()
        {

            // Re-checks the guard, because a new result list may have removed every resettable
            // autoclave since the command was last refreshed.
            if (!CanResetCycle())
            {
                throw new InvalidOperationException();
            }

            NavigateToView(
    Constants.PopupRegion,
    "AutoclaveCycleResetManagementView",
    null, null);
        }

        /// <summary>
        /// Check permission to manage notes
        /// </summary>
        public bool CanManageNotes()
        {
            // Permission only, so this command's state does not depend on the list or the
            // selection.
            return AuthorizationService.HasPermission(
                PermissionEnum.AutoclaveNoteManagement);
        }
        /// <summary>
        /// Click the manage notes button and navigate to the Autoclave Note Management
        /// </summary>
        private void ManageNotes()
        {
            // Opens the note management popup with no parameters or argument, so the popup does
            // not get the selected autoclave.
            NavigateToView(
    Constants.PopupRegion,
    "AutoclaveNoteManagementView",
    null, null);
        }

        /// <summary>
        /// Check permission to Manage Failure Notes
        /// </summary>
        /// <returns></returns>
        public bool CanManageFailureNotes()
        {
            // Like CanManageNotes, this depends only on a permission.
            return AuthorizationService.HasPermission(
                PermissionEnum.AutoclaveFailureNoteManagement);
        }

        /// <summary>
        /// Click the Manage Failure Notes button and navigate to the AutoclaveFailureNote Management
        /// </summary>
        private void ManageFailureNotes()
        {
            NavigateToView(
    Constants.PopupRegion,
    "AutoclaveFailureNoteManagementView",
          null, null);
        }

        /// <summary>
        /// Called when the selected result has been changed
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            // The base handling runs first, then each selection-dependent command re-queries its
            // guard so the toolbar matches the new selection.
            base.OnSelectedResultChanged();

            _outOfServiceCommand.RaiseCanExecuteChanged();
            _putInServiceCommand.RaiseCanExecuteChanged();
            _editCommand.RaiseCanExecuteChanged();
            _printBarcodeCommand.RaiseCanExecuteChanged();
            _AdjustCyclesCommand.RaiseCanExecuteChanged();
            // Refreshed here as well as in AfterResultsSet, although its guard reads Results
            // rather than the selection.
            _resetCycleCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<AutoclaveHeaderDTO>> callback)
        {
            // Overwrites the filter's site on every search, so results stay scoped to the user's
            // default site whatever the filter popup set.
            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
            // The base class's callback is passed straight through to receive the search response.
            DataService.DispatchRequest<SearchAutoclaveRequest, AutoclaveSearchResponse>(
                    new SearchAutoclaveRequest { EntityFilter = Filter }, callback);
        }

        protected override void AfterResultsSet()
        {
            base.AfterResultsSet();
            // These two guards depend on the contents of Results, so they must be re-evaluated
            // after every new result set.
            _displayOrderCommand.RaiseCanExecuteChanged();
            _resetCycleCommand.RaiseCanExecuteChanged();
        }
        #endregion
    }
}
