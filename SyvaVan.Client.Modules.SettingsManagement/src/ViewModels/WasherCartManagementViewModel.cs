/*
 * Runs the washer cart search screen and its popup views. Its commands open views for adding,
 * editing, filtering and reordering carts, and print barcodes for the selected carts either on
 * screen or straight to the default tag printer. Searches, activation and deactivation follow the
 * SearchResultsViewModel hooks, which this class overrides to send washer cart requests. Each
 * command's availability depends on user permissions and on the selected cart or the loaded
 * results. OnSelectedResultChanged and AfterResultsSet re-raise CanExecuteChanged so the buttons
 * follow those changes.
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
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.TransferObjects.Report;
    using SyvaVan.Common.Requests;
    using SyvaVan.Common.Requests.Washer;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.Responses.Washer;
    using SyvaVan.Common.TransferObjects.Core;
    using SyvaVan.Common.TransferObjects.Washer;
    using SyvaVan.Client.Modules.Printing.DataServices;
    using WasherCartStatusEnum = SyvaVan.Common.Enums.TrackedEntityStatusEnum;

    /// <summary>
    /// KeepAlive = false tells Prism not to keep this instance in the region once it is navigated
    /// away from.
    /// </summary>
    [Export(typeof(IWasherCartManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class WasherCartManagementViewModel : SearchResultsViewModel<WasherCartFilterDTO, WasherCartHeaderDTO>, IWasherCartManagementViewModel
    {
        private DelegateCommand _addCommand;
        private DelegateCommand _editCommand;
        private DelegateCommand _filterCommand;
        private DelegateCommand _printBarcodeCommand;
        private DelegateCommand _displayOrderCommand;
        private readonly InteractionRequest<Confirmation> _printBarcode;

        #region Services

        [Import]
        public IDirectPrintService DirectPrintService { get; set; }

        #endregion

        [ImportingConstructor]
        public WasherCartManagementViewModel()
        {
            // Add and Filter depend on nothing that changes with selection or results. CanAdd
            // checks only a permission, and Filter has no CanExecute, so neither command is
            // re-raised later.
            _addCommand = new DelegateCommand(Add, CanAdd);
            _editCommand = new DelegateCommand(Edit, CanEdit);
            _printBarcodeCommand = new DelegateCommand(PrintBarcode, CanPrint);
            _filterCommand = new DelegateCommand(FilterWasherCart);
            _displayOrderCommand = new DelegateCommand(DisplayOrder, CanChangeDisplayOrder);
            _printBarcode = new InteractionRequest<Confirmation>();
        }

        public ICommand DisplayOrderCommand
        {
            get { return _displayOrderCommand; }
        }

        public override string Title
        {
            get { return "Washer Cart Management"; }
        }

        #region AddCommand

        public ICommand AddCommand
        {
            get { return _addCommand; }
        }

        bool CanAdd()
        {
            return AuthorizationService.HasPermission(PermissionEnum.WasherCartAdd);
        }

        void Add()
        {
            if (!CanAdd())
                throw new InvalidOperationException();

            // The names of every loaded result go to the add/edit view as the navigation argument.
            // Edit passes the same list.
            var names = Results.Select(i => i.Name).ToList();

            NavigateToView("PopupRegion", "WasherCartAddEditView", null, names);
        }

        #endregion
        #region PrintBarcodeCommand

        public ICommand PrintBarcodeCommand
        {
            get { return _printBarcodeCommand; }
        }

        bool CanPrint()
        {
            // Only the primary SelectedResult is checked here, but GetBarcodeList builds labels
            // from the whole SelectedResults collection.
            return SelectedResult != null && SelectedResult.IsActive
                && AuthorizationService.HasPermission(PermissionEnum.LabelPrintBarcodeRead);
        }

        void PrintBarcode()
        {
            if (!CanPrint())
                throw new InvalidOperationException();

            // The printer settings choose the output. If tags go to the screen, DisplayBarcodeView
            // receives the list; otherwise the labels go directly to DefaultTagPrinter.
            if (PrinterService.IsDefaultTagToScreen())
            {
                NavigateToView("PopupRegion", "DisplayBarcodeView", null, GetBarcodeList());
            }
            else
            {
                //direct print
                DirectPrintService.PrintBarcodeLabels(GetBarcodeList(), PrinterService.DefaultTagPrinter, false);
            }
        }

        IList<PrintBarcodeDTO> GetBarcodeList()
        {
            IList<PrintBarcodeDTO> barcodes = new List<PrintBarcodeDTO>();

            // Builds one label DTO per selected cart, so three selected carts give three labels.
            foreach (WasherCartHeaderDTO result in SelectedResults)
            {
                PrintBarcodeDTO barcode = new PrintBarcodeDTO
                {
                    UniqueCode = result.UniqueCode,
                    Name = result.Name,
                    Type = PrintEntityTypeEnum.WasherCart.ToString()
                };

                barcodes.Add(barcode);
            }

            return barcodes;
        }

        #endregion
        #region EditCommand

        public ICommand EditCommand
        {
            get { return _editCommand; }
        }

        bool CanEdit()
        {
            return SelectedResult != null && SelectedResult.IsActive &&
                AuthorizationService.HasPermission(PermissionEnum.WasherCartEdit);
        }

        void Edit()
        {
            if (!CanEdit())
                throw new InvalidOperationException();

            // Add navigates to the same view with no query, so an "id" parameter is what marks the
            // edit case.
            var parameters = new UriQuery();
            parameters.Add("id", SelectedResult.Id.ToString());

            var names = Results.Select(i => i.Name).ToList();

            NavigateToView("PopupRegion", "WasherCartAddEditView", parameters, names);
        }
        #endregion

        bool CanChangeDisplayOrder()
        {
            // A null or empty result list disables reordering. AfterResultsSet re-raises this
            // check after each search.
            return Results != null && Results.Count != 0 &&
                AuthorizationService.HasPermission(PermissionEnum.ChangeTrackingOrder);
        }

        #region DisplayOrderCommand

        void DisplayOrder()
        {
            if (!CanChangeDisplayOrder())
                throw new InvalidOperationException();

            var parameters = new UriQuery();
            // FromFunction tells the shared DisplayOrderView which tracked entity type to reorder.
            parameters.Add("FromFunction", TrackedEntityTypeEnum.WasherCart.ToString());

            NavigateToView("PopupRegion", "DisplayOrderView", parameters, null);
        }

        #endregion
        #region FilterCommand

        public ICommand FilterCommand
        {
            get { return _filterCommand; }
        }

        private void FilterWasherCart()
        {
            // The current Filter object goes to the filter view as the navigation argument.
            NavigateToView("PopupRegion", "WasherCartFilterView", null, Filter);
        }

        #endregion
        #region Overrides of SearchResultsViewModel

        protected override bool CanActivate()
        {
            // Activation is offered only for an inactive cart, the mirror of CanDeactivate.
            return SelectedResult != null && !SelectedResult.IsActive &&
                AuthorizationService.HasPermission(PermissionEnum.WasherCartActivate);
        }

        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            // The recover request uses the selected cart's Id, and the caller's callback receives
            // the response unchanged.
            DataService.DispatchRequest<RecoverWasherCartRequest, EmptyResponse>(
                new RecoverWasherCartRequest { EntityId = SelectedResult.Id }, (response) =>
                    {
                        callback(response);
                    });
        }

        protected override bool CanDeactivate()
        {
            // Besides being active, the cart must have Unlocked status before it can be
            // deactivated.
            return SelectedResult != null && SelectedResult.IsActive &&  SelectedResult.Status == WasherCartStatusEnum.Unlocked &&
                AuthorizationService.HasPermission(PermissionEnum.WasherCartDeactivate);
        }

        protected override void DispatchDeactivateRequest()
        {
            // The user must give a reason of at most 50 characters, starting from an empty box. If
            // the prompt is cancelled, no request is sent.
            RaiseQuickTextRequest("Enter Reason", new QuickTextDTO
            {
                UserPrompt = "Please enter the reason for deactivating the Washer Cart",
                MaxQuickTextLength = 50,
                QuickText = string.Empty,
            }, (confirmed, content) =>
            {
                if (confirmed)
                {
                    // SelectedResult.Id is read inside the confirmation callback, so it takes the
                    // selection at the moment of confirming, not when the prompt opened.
                    DataService.DispatchRequest<RemoveWasherCartRequest, EmptyResponse>(
                        new RemoveWasherCartRequest { EntityId = SelectedResult.Id, DeactivationReason = content.QuickText }, (response) =>
                        {
                            OnDispatchedDeactivateRequest(response);
                        });
                }
            });
        }
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Edit and print both check SelectedResult, so they must be re-evaluated whenever the
            // selection changes.
            _editCommand.RaiseCanExecuteChanged();
            _printBarcodeCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<WasherCartHeaderDTO>> callback)
        {
            // Every search overwrites SiteLocationId with the user's default site, replacing any
            // value held in Filter.
            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;

            // A WasherCartSearchResponse is passed to a callback typed for
            // SearchEntityResponse<WasherCartHeaderDTO>, so it must derive from that type.
            DataService.DispatchRequest<SearchWasherCartRequest, WasherCartSearchResponse>(new SearchWasherCartRequest { EntityFilter = Filter }, (response) =>
                callback(response));
        }
        protected override void AfterResultsSet()
        {
            base.AfterResultsSet();
            // Reordering depends on Results being non-empty, so its availability is refreshed
            // after each result set.
            _displayOrderCommand.RaiseCanExecuteChanged();
        }
        #endregion
    }
}
