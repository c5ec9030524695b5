/*
 * Drives the autoclave trolley list screen. It runs searches through the data service and offers
 * commands that open popups for adding, editing, filtering and reordering, along with barcode
 * printing, deactivation and recovery. Each command pairs an action with a can-execute check built
 * from the current selection, trolley state and the user's permissions, and each of those actions
 * repeats its check and throws InvalidOperationException if it fails. The base class supplies
 * Results, SelectedResult, SelectedResults and Filter, and calls the overrides here to search,
 * activate and deactivate. Can-execute state is refreshed from OnSelectedResultChanged and
 * AfterResultsSet.
 */
namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Input;
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using Microsoft.Practices.Prism.Regions;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Client.Modules.Printing.DataServices;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Autoclave;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.Responses.Autoclave;
    using SyvaVan.Common.TransferObjects.Autoclave;
    using SyvaVan.Common.TransferObjects.Core;
    using SyvaVan.Common.TransferObjects.Report;
    using AutoclaveTrolleyStatusEnum = SyvaVan.Common.Enums.TrackedEntityStatusEnum;


    [Export(typeof(IAutoclaveTrolleyManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class AutoclaveTrolleyManagementViewModel : SearchResultsViewModel<AutoclaveTrolleyFilterDTO, AutoclaveTrolleyHeaderDTO>, IAutoclaveTrolleyManagementViewModel
    {
        #region Fields (7) 

        private readonly DelegateCommand _addCommand;
        private readonly DelegateCommand _editCommand;
        private readonly DelegateCommand _filterCommand;
        private readonly DelegateCommand _printBarcodeCommand;
        private DelegateCommand _displayOrderCommand;

        private readonly InteractionRequest<Confirmation> _printBarcode;

        #endregion Fields 

        #region Constructors (1) 

        [ImportingConstructor]
        public AutoclaveTrolleyManagementViewModel()
            : base()
        {
            // Add depends only on a permission, and no code here re-raises its can-execute state.
            _addCommand = new DelegateCommand(Add, CanAdd);
            _editCommand = new DelegateCommand(Edit, CanEdit);
            _printBarcodeCommand = new DelegateCommand(PrintBarcode, CanPrint);
            // There is no can-execute check, so filtering is always available.
            _filterCommand = new DelegateCommand(FilterAutoclaveTrolley);
            _displayOrderCommand = new DelegateCommand(DisplayOrder, CanChangeDisplayOrder);
            _printBarcode = new InteractionRequest<Confirmation>();
        }

        #endregion Constructors 

        #region Properties (8) 

        /// <summary>
        /// Set by MEF after construction, so it is not yet available inside the constructor.
        /// </summary>
        [Import]
        public IDirectPrintService DirectPrintService { set; get; }

        #region DisplayOrderCommand
        public ICommand DisplayOrderCommand
        {
            get
            {
                return _displayOrderCommand;
            }
        }
        #endregion DisplayOrderCommand

        public override string Title
        {
            get { return "Autoclave Trolley Management"; }
        }

        #region AddCommand
        public ICommand AddCommand
        {
            get
            {
                return _addCommand;
            }
        }

        private bool CanAdd()
        {
            return AuthorizationService.HasPermission(PermissionEnum.AddAutoclaveTrolley);
        }

		private void Add()
		{
            if (!CanAdd())
            {
                throw new InvalidOperationException();
            }
            // Names from the currently loaded Results are passed to the popup as region context,
            // where the add/edit view model reads them into NameList; only names in Results are
            // included.
            var nameList = Results.Select(i => i.Name).ToList();
			NavigateToView("PopupRegion", "AutoclaveTrolleyAddEditView", null, nameList);
        }
        #endregion AddCommand

        #region PrintBarcodeCommand
        public ICommand PrintBarcodeCommand
        {
            get
            {
                return _printBarcodeCommand;
            }
        }

        private bool CanPrint()
        {
            // Inactive trolleys cannot be printed. Only SelectedResult is checked here, even
            // though the printed list is built from SelectedResults.
            return SelectedResult != null && SelectedResult.IsActive
                   && AuthorizationService.HasPermission(PermissionEnum.PrintBarcode);
        }

        private void PrintBarcode()
        {
            if (!CanPrint())
            {
                throw new InvalidOperationException();
            }

            // When the default tag output is the screen, the labels are shown in a popup instead
            // of being sent to the default tag printer.
            if (PrinterService.IsDefaultTagToScreen())
            {
                NavigateToView("PopupRegion", "DisplayBarcodeView", null, GetBarcodeList());
            }
            else
            {
                DirectPrintService.PrintBarcodeLabels(GetBarcodeList(), PrinterService.DefaultTagPrinter, false);
            }
        }

        private IList<PrintBarcodeDTO> GetBarcodeList()
        {
            IList<PrintBarcodeDTO> barcodeList = new List<PrintBarcodeDTO>();
            // One label per selected row, each tagged with the AutoclaveTrolley entity type name;
            // selecting three rows gives three entries, in the order SelectedResults yields them.
            foreach (var header in SelectedResults)
            {
                var barcode = new PrintBarcodeDTO(){UniqueCode=header.UniqueCode, Name=header.Name, Type= PrintEntityTypeEnum.AutoclaveTrolley.ToString()};
                barcodeList.Add(barcode);
            }

            return barcodeList;
        }

        #endregion PrintBarcodeCommand

        #region EditCommand
        public ICommand EditCommand
        {
            get
            {
                return _editCommand;
            }
        }

        private bool CanEdit()
        {
            return SelectedResult != null && SelectedResult.IsActive
                   && AuthorizationService.HasPermission(PermissionEnum.EditAutoclaveTrolley);
        }

		private void Edit()
		{
            if (!CanEdit())
            {
                throw new InvalidOperationException();
            }
			// Editing passes the selected id under the query key id, while adding passes no query;
			// that is the only difference between the two navigations to the same view.
			var query = new UriQuery {{"id", SelectedResult.Id.ToString()}};
            // The list still holds the edited trolley's own name; the add/edit view model removes
            // it once the record has loaded.
            var nameList = Results.Select(i => i.Name).ToList();
            NavigateToView("PopupRegion", "AutoclaveTrolleyAddEditView", query, nameList);
        }
        #endregion EditCommand

        private bool CanChangeDisplayOrder()
        {
            // Reordering needs at least one loaded result. Because this depends on Results, it is
            // refreshed in AfterResultsSet rather than when the selection changes.
            return Results != null && Results.Count > 0
                && AuthorizationService.HasPermission(PermissionEnum.DisplayOrderChange);
        }
        
        private void DisplayOrder()
        {
            if (!CanChangeDisplayOrder())
            {
                throw new InvalidOperationException();
            }
            // The reorder view learns which entity type to reorder from the FromFunction query
            // key, set to the TrackedEntityTypeEnum name.
            var query = new UriQuery { { "FromFunction", TrackedEntityTypeEnum.AutoclaveTrolley.ToString() } };
            NavigateToView("PopupRegion", "DisplayOrderView", query, null);
        }

        #region FilterCommand
        public ICommand FilterCommand
        {
            get
            {
                return _filterCommand;
            }
        }

        private void FilterAutoclaveTrolley()
        {
            // The current Filter object is handed to the filter popup as region context.
            NavigateToView("PopupRegion", "AutoclaveTrolleyFilterView", null, Filter);
        }
        #endregion FilterCommand

        #endregion Properties 

        #region Methods (6) 

        // Protected Methods (5) 

        protected override bool CanActivate()
        {
            // The mirror of deactivation: only an inactive trolley qualifies, and the user needs
            // the recover permission.
            return SelectedResult != null && !SelectedResult.IsActive
                   && AuthorizationService.HasPermission(PermissionEnum.RecoverAutoclaveTrolley);
        }

        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            // SelectedResult is read when the request is built, so a selection must exist; the
            // empty response is passed to the callback unchanged.
            DataService.DispatchRequest(new RecoverAutoclaveTrolleyRequest { EntityId = SelectedResult.Id },
                                        (EmptyResponse response) =>
                                            {
                                                callback(response);
                                            });
        }

        protected override bool CanDeactivate()
        {
            // A trolley can be deactivated only while it is active and in the Empty status of
            // TrackedEntityStatusEnum, which is aliased here as AutoclaveTrolleyStatusEnum.
            return SelectedResult != null && SelectedResult.IsActive
                   && SelectedResult.Status == AutoclaveTrolleyStatusEnum.Empty
                   && AuthorizationService.HasPermission(PermissionEnum.RemoveAutoclaveTrolley);
        }

		protected override void DispatchDeactivateRequest()
        {
            // The reason prompt starts empty and limits input to 50 characters.
            var reason = new QuickTextDTO
                             {
                                 UserPrompt =
                                     "Please enter the reason for deactivating the Autoclave Trolley",
                                 MaxQuickTextLength = 50,
                                 QuickText = string.Empty
                             };
            RaiseQuickTextRequest("Enter Reason", reason, (confirmed, content) =>
                                                    {
                                                        // If the prompt is cancelled, nothing is sent. The
                                                        // selected id is read only on confirmation, so it is
                                                        // the row selected at that moment.
                                                        if (confirmed)
                                                        {
                                                            DataService.DispatchRequest(
                                                                                        new RemoveAutoclaveTrolleyRequest
                                                                                            {
                                                                                                EntityId = SelectedResult.Id,
                                                                                                DeactivationReason = content.QuickText
                                                                                            },
                                                                                        (EmptyResponse response) =>
                                                                                        {
                                                                                            OnDispatchedDeactivateRequest(
                                                                                                                          response);
                                                                                        });
                                                        }
                                                    });


		}

        protected override void OnSelectedResultChanged()
        {
            // The base runs first, then edit and print re-check their state, because both depend
            // on the selected row.
            base.OnSelectedResultChanged();
            _editCommand.RaiseCanExecuteChanged();
            _printBarcodeCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(
            Action<SearchEntityResponse<AutoclaveTrolleyHeaderDTO>> callback)
        {
            // Overwritten before every search, so each request carries the user's default site
            // whatever value the filter held.
            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;

            DataService.DispatchRequest(new SearchAutoclaveTrolleyRequest { EntityFilter = Filter },
                                        (AutoclaveTrolleySearchResponse response) =>
                                            {
                                                callback(response);
                                            });
        }

        protected override void AfterResultsSet()
        {
            base.AfterResultsSet();
            // The display-order check can change only when new results arrive, because it depends
            // on Results.
            _displayOrderCommand.RaiseCanExecuteChanged();
        }
        #endregion Methods 
    }
}
