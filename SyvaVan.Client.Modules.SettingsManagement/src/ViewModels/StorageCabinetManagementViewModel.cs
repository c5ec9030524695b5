/*
 * Lists storage cabinets through the base search view model and offers Prism commands that act on
 * them: add, edit, print barcodes, take out of service, return to service, change display order,
 * manage notes, plus the activate and deactivate hooks of the base class. Each command pairs an
 * action with a Can method that checks the selected row's state and a permission. Each action
 * except filter and notes checks its Can method again and throws InvalidOperationException when it
 * is false. Dialogs open by navigating to named views in "PopupRegion". State-changing calls go
 * through DataService, and a non-null response leads to a fresh Search. A selection change
 * re-evaluates the commands that depend on the selection, and setting new results re-evaluates the
 * display order command.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.Enums;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.StorageCabinet;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.StorageCabinet;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.StorageCabinet;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// The storage cabinet management view model
    /// </summary>
    [Export(typeof(IStorageCabinetManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class StorageCabinetManagementViewModel : SearchResultsViewModel<StorageCabinetFilterDTO, StorageCabinetHeaderDTO>,
        IStorageCabinetManagementViewModel
    {
        /// <summary>
        /// These are kept as DelegateCommand rather than ICommand so that RaiseCanExecuteChanged
        /// can be called on them when the selection or the results change.
        /// </summary>
        readonly DelegateCommand _addCommand;
        readonly DelegateCommand _editCommand;
        readonly DelegateCommand _printBarcodeCommand;
        readonly DelegateCommand _outOfServiceCommand;
        readonly DelegateCommand _putInServiceCommand;
        readonly DelegateCommand _filterCommand;
        readonly DelegateCommand _displayOrderCommand;
        readonly DelegateCommand _manageNotesCommand;

        /// <summary>
        /// This is filled by MEF property injection after construction, so the constructor can't
        /// use it; only PrintBarcode reads it.
        /// </summary>
        [Import]
        public IDirectPrintService DirectPrintService { get; set; }

        private readonly InteractionRequest<Confirmation> _printBarcode;

        /// <summary>
        /// Each command gets its action and its guard; the filter command has no guard, so it can
        /// always execute.
        /// </summary>
        [ImportingConstructor]
        public StorageCabinetManagementViewModel() : base() { 
            _addCommand = new DelegateCommand(Add, CanAdd);
            _editCommand = new DelegateCommand(Edit, CanEdit);
            _printBarcodeCommand = new DelegateCommand(PrintBarcode, CanPrint);
            _outOfServiceCommand = new DelegateCommand(OutOfService, CanOutOfService);
            _putInServiceCommand = new DelegateCommand(PutInService, CanPutInService);
            _filterCommand = new DelegateCommand(FilterStorageCabinet);
            _displayOrderCommand = new DelegateCommand(DisplayOrder, CanChangeDisplayOrder);
            _manageNotesCommand = new DelegateCommand(ManageNotes, CanManageNotes);

            this._printBarcode = new InteractionRequest<Confirmation>();
        }


        public ICommand AddCommand
        {
            get { return _addCommand; }
        }
        public ICommand EditCommand
        {
            get { return _editCommand; }
        }
        public ICommand FilterCommand
        {
            get { return _filterCommand; }
        }
        public ICommand PrintBarcodeCommand
        {
            get { return _printBarcodeCommand; }
        }
        public ICommand OutOfServiceCommand
        {
            get{ return _outOfServiceCommand;}
        }
        public ICommand PutInServiceCommand
        {
            get { return _putInServiceCommand; }
        }
        public ICommand DisplayOrderCommand
        {
            get { return _displayOrderCommand; }
        }

        public ICommand ManageNotesCommand
        {
            get { return _manageNotesCommand; }
        }

        public override string Title
        {
            get { return "Storage Cabinet Management"; }
        }
        #region Methods

        private bool CanAdd()
        {
            // Adding depends only on permission, not on the selection, so OnSelectedResultChanged
            // doesn't refresh this command.
            return AuthorizationService.HasPermission(PermissionEnum.CreateStorageArea);
        }

        private void Add()
        {
            // The guard runs again here because Execute can be called directly, bypassing any
            // CanExecute check done by the view.
            if (CanAdd() == false)
            {
                throw new InvalidOperationException();
            }

            // No query is passed, which is what separates add mode from Edit, which passes an id.
            NavigateToView("PopupRegion", "StorageCabinetAddEditView", null, null);

        }


        private bool CanEdit()
        {
            // The null check comes first so IsActive is never read from a missing selection;
            // inactive cabinets can't be edited.
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.EditStorageArea);
        }

        private void Edit()
        {
            if (CanEdit() == false)
            {
                throw new InvalidOperationException();
            }

            // The id goes into the query as a string, e.g. Id 42 gives id=42.
            UriQuery q = new UriQuery();
            q.Add("id", SelectedResult.Id.ToString());

            NavigateToView("PopupRegion", "StorageCabinetAddEditView", q, null);
        }


        private void FilterStorageCabinet()
        {
            // The current Filter object is passed to the filter view as the fourth navigation
            // argument.
            NavigateToView("PopupRegion", "StorageCabinetFilterView", null, Filter);
        }
        #endregion Methods
        #region printBarcode

        private bool CanPrint()
        {
            // The guard looks only at SelectedResult, while GetBarcodeList builds labels from
            // every item in SelectedResults.
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.PrintBarcode);
        }

        private void PrintBarcode()
        {
            if (CanPrint() == false)
            {
                throw new InvalidOperationException();
            }
            // When the default tag output is the screen, the labels are shown in a popup view;
            // otherwise they go straight to the default tag printer.
            if (PrinterService.IsDefaultTagToScreen() == true)
            {
                NavigateToView("PopupRegion", "DisplayBarcodeView", null, GetBarcodeList());
            }
            else
            {
                DirectPrintService.PrintBarcodeLabels(GetBarcodeList(), PrinterService.DefaultTagPrinter, false);
            }
        }

        /// <summary>
        /// Builds one PrintBarcodeDTO per selected cabinet, in the order of SelectedResults; an
        /// empty selection gives an empty list.
        /// </summary>
        private IList<PrintBarcodeDTO> GetBarcodeList()
        {
            IList<PrintBarcodeDTO> barcodes = new List<PrintBarcodeDTO>();
            foreach (StorageCabinetHeaderDTO item in SelectedResults)
            {
                // Type holds the enum member's name as text, so every label here is marked
                // "StorageCabinet".
                PrintBarcodeDTO barcode = new PrintBarcodeDTO() { UniqueCode = item.UniqueCode, Name = item.Name, Type = PrintEntityTypeEnum.StorageCabinet.ToString() };
                barcodes.Add(barcode);
            }
            return barcodes;
        }   
        #endregion Printbarcode
        /// <summary>
        /// Only permission is checked, and ManageNotes doesn't check it again before navigating.
        /// </summary>
        public bool CanManageNotes()
        {
            return AuthorizationService.HasPermission(PermissionEnum.ManageStorageCabinetNote);
        }
        private void ManageNotes()
        {
            NavigateToView("PopupRegion", "StorageCabinetNoteManagementView", null, null);
        }
        #region Deactivate
        /// <summary>
        /// A cabinet can be deactivated only while it is active and has nothing loaded (QtyLoaded
        /// is 0).
        /// </summary>
        protected override bool CanDeactivate()
        {
            return SelectedResult != null
                && SelectedResult.IsActive
                && SelectedResult.QtyLoaded == 0
                && AuthorizationService.HasPermission(PermissionEnum.DeactivateStorageArea);
        }
        protected override void DispatchDeactivateRequest()
        {
            // The user gives a reason of up to 50 characters. If the dialog is cancelled, no
            // request is sent. SelectedResult is read when the user confirms, not when the dialog
            // opens.
            this.RaiseQuickTextRequest("Enter Reason", new QuickTextDTO() { UserPrompt = "Please enter the reason for deactivating the Storage Account", MaxQuickTextLength = 50, QuickText = string.Empty }
                , (confirmed, content) =>
                {
                    if (confirmed)
                    {
                        DataService.DispatchRequest<RemoveStorageCabinetRequest, EmptyResponse>(
                            new RemoveStorageCabinetRequest { EntityId = SelectedResult.Id, DeactivationReason = content.QuickText },
                            (response) =>
                            {
                                // The result is passed to the base class handler, which deals with
                                // the outcome of the deactivation.
                                OnDispatchedDeactivateRequest(response);
                            });
                    }
                });

        }
        #endregion Deactivate

        #region Activate

        /// <summary>
        /// The reverse of CanDeactivate: only inactive cabinets can be activated, and load quantity
        /// isn't checked.
        /// </summary>
        protected override bool CanActivate()
        {
            return SelectedResult != null
             && SelectedResult.IsActive == false
             && AuthorizationService.HasPermission(PermissionEnum.ActivateStorageArea);
        }

        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            // The base class's callback gets the response unchanged, so the base class handles the
            // follow-up after activation.
            DataService.DispatchRequest<RecoverStorageCabinetRequest, EmptyResponse>(
                new RecoverStorageCabinetRequest { EntityId = SelectedResult.Id },
                (response) =>
                {
                    callback(response);
                });
        }
        #endregion Activate




        #region Out Of Service
        private void OutOfService()
        {

            // The same guard as the command's CanExecute, checked again in case Execute is called
            // directly.
            if (CanOutOfService() == false)
            {
                throw new InvalidOperationException();
            }

            DispatchOutOfServiceRequest();

        }

        protected bool CanOutOfService()
        {
            // A cabinet can go out of service only if it is active, not already out of service,
            // and empty.
            return SelectedResult != null
                && SelectedResult.IsActive
                && SelectedResult.OutOfService == false
                && SelectedResult.QtyLoaded == 0
                && AuthorizationService.HasPermission(PermissionEnum.OutOfServiceStorageArea);
        }
        protected void DispatchOutOfServiceRequest()
        {
            // The reason the user enters is sent in the request's DeactivationReason field.
            this.RaiseQuickTextRequest("Enter Reason", new QuickTextDTO() { UserPrompt = "Please enter the reason for putting this Stoage Cabinet Out Of Service", MaxQuickTextLength = 50, QuickText = string.Empty }
                             , (confirmed, content) =>
                             {
                                 if (confirmed)
                                 {
                                     DataService.DispatchRequest<OutOfServiceRequest, EmptyResponse>(
                                                      new OutOfServiceRequest { EntityId = SelectedResult.Id, DeactivationReason = content.QuickText },
                                                      (response) =>
                                                      {
                                                          OnDispatchOutOfServiceRequest(response);
                                                      });
                                 }
                             });
        }
        protected void OnDispatchOutOfServiceRequest(EmptyResponse response)
        {
            // A null response leads to no refresh. Otherwise Search reloads the results, so the
            // row's OutOfService flag and the command states reflect the change.
            if (response != null)
            {
                Search();
            }
        }
        #endregion

        #region Put Back On Service
        private void PutInService()
        {
            if (CanPutInService() == false)
            {
                throw new InvalidOperationException();
            }

            // IsTextOptional is set, so the user can confirm with an empty note. The note is then
            // sent as the request's Reason.
            this.RaiseQuickTextRequest("Return to service?"
                , new QuickTextDTO
                {
                    UserPrompt =
                        String.Format(
                            "Are you sure you wish to return selected storage cabinet to service?{0}Enter optional note here",
                            Environment.NewLine),
                    MaxQuickTextLength = 50,
                    QuickText = string.Empty,
                    IsTextOptional = true
                }
                , (confirmed, content) =>
                {
                    if (confirmed)
                    {
                        DispatchPutInServiceRequest(content.QuickText);    
                    }
                });

            
        }
        protected bool CanPutInService()
        {
            // This mirrors CanOutOfService: the cabinet must be active and currently out of
            // service. QtyLoaded isn't checked.
            return SelectedResult != null && SelectedResult.IsActive == true
                    && SelectedResult.OutOfService == true
                && AuthorizationService.HasPermission(PermissionEnum.PutBackOnServiceStorageArea);
        }
        protected void DispatchPutInServiceRequest(string reason)
        {
            DataService.DispatchRequest<PutInServiceRequest, EmptyResponse>(
               new PutInServiceRequest { EntityId = SelectedResult.Id, Reason = reason },
               (response) =>
               {
                   OnDispatchPutInServiceRequest(response);
               });
        }
        protected void OnDispatchPutInServiceRequest(EmptyResponse response)
        {
            if (response != null)
            {
                Search();
            }
        }
        #endregion

        private bool CanChangeDisplayOrder()
        {
            // This depends on the whole result list, not on the selection, so it is refreshed in
            // AfterResultsSet rather than in OnSelectedResultChanged.
            return Results != null && Results.Count > 0 && AuthorizationService.HasPermission(PermissionEnum.ChangeTrackedItemOrder);
        }

        private void DisplayOrder()
        {
            if (CanChangeDisplayOrder() == false)
            {
                throw new InvalidOperationException();
            }
            UriQuery q = new UriQuery();
            // FromFunction carries the enum name "StorageCabinet", so DisplayOrderView gets the
            // entity type it is opened for.
            q.Add("FromFunction", TrackedEntityTypeEnum.StorageCabinet.ToString());

            NavigateToView("PopupRegion", "DisplayOrderView", q, null);
        }

        /// <summary>
        /// Only the four commands whose guards read SelectedResult are refreshed here; add, filter,
        /// notes and display order don't depend on the selection.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            _outOfServiceCommand.RaiseCanExecuteChanged();
            _putInServiceCommand.RaiseCanExecuteChanged();
            _editCommand.RaiseCanExecuteChanged();
            _printBarcodeCommand.RaiseCanExecuteChanged();


        }

        #region searchDetail

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<StorageCabinetHeaderDTO>> callback)
        {
            // Before each search, SiteLocationId is overwritten with the user's default site, so
            // any site value left in the filter is replaced.
            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
            // The cast lets the base class's callback receive the storage-cabinet-specific
            // response type that this request returns.
            DataService.DispatchRequest<SearchStorageCabinetRequest, StorageCabinetSearchResponse>(
                new SearchStorageCabinetRequest { EntityFilter = Filter },
                (Action<StorageCabinetSearchResponse>)callback);
        }

        protected override void AfterResultsSet()
        {
            // New results can change the count that CanChangeDisplayOrder checks, so the display
            // order command is re-evaluated after the base class finishes.
            base.AfterResultsSet();

            _displayOrderCommand.RaiseCanExecuteChanged();
        }

        #endregion searchDetail
    }
}
