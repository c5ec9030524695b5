namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Windows.Input;
    using SyvaVan.Common.TransferObjects;
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using Microsoft.Practices.Prism.Regions;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Client.Modules.Printing.DataServices;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Admin;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.Responses.Admin;
    using Common.TransferObjects.Report;
    using Common.TransferObjects.Admin;

    /// <summary>
    /// Represents the <see cref="View.NonConformanceManagementView"/> view's ViewModel.
    /// This needs to be public for MEF.
    /// </summary>
    [Export(typeof(INonConformanceManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class NonConformanceManagementViewModel : SearchResultsViewModel<NonConformanceReasonFilterDTO, NonConformanceReasonHeaderDTO>,
        INonConformanceManagementViewModel
    {
        private readonly DelegateCommand _addCommand;
        private readonly DelegateCommand _editCommand;
        private readonly DelegateCommand _printBarcodeCommand;
        private readonly InteractionRequest<Confirmation> _printBarcode;
        private DelegateCommand _filterNonConformanceCommand;

        /// <summary>
        /// Gets or sets the <see cref="IDirectPrintService"/> instance for printing direct
        /// to the printer.
        /// </summary>
        /// <value>The <see cref="IDirectPrintService"/> instance.</value>
        [Import]
        public IDirectPrintService DirectPrintService { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="NonConformanceManagementViewModel"/> class.
        /// </summary>
        [ImportingConstructor]
        public NonConformanceManagementViewModel()
        {
            // Each command takes a CanExecute predicate. The edit and print predicates depend on
            // the selection, so OnSelectedResultChanged has to re-raise them; add depends only on
            // permission.
            this._addCommand = new DelegateCommand(this.AddSettings, this.CanAddSettings);
            this._editCommand = new DelegateCommand(this.EditSettings, this.CanEditSettings);
            this._printBarcodeCommand = new DelegateCommand(this.PrintBarcode, this.CanPrintBarcode);
            this._printBarcode = new InteractionRequest<Confirmation>();
            this._filterNonConformanceCommand = new DelegateCommand(this.FilterNonConformance);
        }

        /// <summary>
        /// Gets the title of the search results.
        /// </summary>
        public override string Title
        {
            get { return "Non Conformance Management"; }
        }

        private void FilterNonConformance()
        {
            // Opens the filter popup and passes the current Filter object to it.
            this.NavigateToView("PopupRegion", "NonConformanceReasonFilterView", null, this.Filter);
        }
        /// <summary>
        /// Gets the <see cref="ICommand"/> for adding settings.
        /// </summary>
        public ICommand AddCommand
        {
            get { return this._addCommand; }
        }

        /// <summary>
        /// Gets the <see cref="ICommand"/> for editing the settings.
        /// </summary>
        public ICommand EditCommand
        {
            get { return this._editCommand; }
        }

        /// <summary>
        /// Gets the <see cref="ICommand"/> for printing the barcode.
        /// </summary>
        public ICommand PrintBarcodeCommand
        {
            get { return this._printBarcodeCommand; }
        }

        public ICommand FilterNonConformanceCommand
        {
            get { return this._filterNonConformanceCommand; }
        }
        /// <summary>
        /// Determines whether or not the <see cref="AddCommand"/> can be executed.
        /// </summary>
        /// <returns>True, if the command can be executed; otherwise, false.</returns>
        private bool CanAddSettings()
        {
            return this.AuthorizationService.HasPermission(PermissionEnum.AddSettings);
        }

        /// <summary>
        /// Navigates to the view for adding a non conformance reason.
        /// </summary>
        private void AddSettings()
        {
            // Checked again on execute because a command can be invoked without the UI first
            // querying CanExecute; a failed check throws instead of navigating.
            if (this.CanAddSettings() == false)
            {
                throw new InvalidOperationException();
            }

            // No query means the add/edit view takes its adding path.
            this.NavigateToView("PopupRegion", "NonConformanceAddEditView", null, null);
        }

        /// <summary>
        /// Determines whether or not the <see cref="EditCommand"/> can be executed.
        /// </summary>
        /// <returns>True, if the command can be executed; otherwise, false.</returns>
        private bool CanEditSettings()
        {
            // Only active reasons can be edited; inactive ones must be reactivated first.
            return this.SelectedResult != null
                && this.SelectedResult.IsActive == true
                && this.AuthorizationService.HasPermission(PermissionEnum.EditSettings);
        }

        /// <summary>
        /// Navigates to the associate view for this view model.
        /// </summary>
        private void EditSettings()
        {
            if (this.CanEditSettings() == false)
            {
                throw new InvalidOperationException();
            }

            // The id goes through the navigation query so the add/edit view loads that reason from
            // the server.
            UriQuery query = new UriQuery();
            query.Add("id", this.SelectedResult.Id.ToString());

            this.NavigateToView("PopupRegion", "NonConformanceAddEditView", query, null);
        }

        /// <summary>
        /// Determines whether or not the <see cref="DeactivateCommand"/> can be executed.
        /// </summary>
        /// <returns>True, if the command can be executed; otherwise, false.</returns>
        protected override bool CanDeactivate()
        {
            // Deactivation needs the RemoveSettings permission and applies only to active reasons.
            return this.SelectedResult != null
                && this.SelectedResult.IsActive == true
                && this.AuthorizationService.HasPermission(PermissionEnum.RemoveSettings);
        }

        /// <summary>
        /// Determines whether or not the <see cref="ActivateCommand"/> can be executed.
        /// </summary>
        /// <returns>True, if the command can be executed; otherwise, false.</returns>
        protected override bool CanActivate()
        {
            // Reactivating is gated by AddSettings, not EditSettings, and is offered only for
            // inactive reasons.
            return this.SelectedResult != null
                && this.SelectedResult.IsActive == false
                && this.AuthorizationService.HasPermission(PermissionEnum.AddSettings);
        }
     
        /// <summary>
        /// Dispatches the service request to the server for deactivating the selected result.
        /// </summary>
        protected override void DispatchDeactivateRequest()
        {
            this.DataService.DispatchRequest<RemoveNonConformanceReasonRequest, EmptyResponse>(
                new RemoveNonConformanceReasonRequest { EntityId = this.SelectedResult.Id },
                response => this.OnDispatchedDeactivateRequest(response));
        }

        /// <summary>
        /// Dispatches the service request to the server for activating the selected result.
        /// </summary>
        /// <param name="callback">A callback to execute after the request has succeeded.</param>
        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            this.DataService.DispatchRequest<RecoverNonConformanceReasonRequest, EmptyResponse>(
                new RecoverNonConformanceReasonRequest { EntityId = this.SelectedResult.Id },
                response => callback(response));
        }

        /// <summary>
        /// Determines whether or not the <see cref="PrintBarcodeCommand"/> can be executed.
        /// </summary>
        /// <returns>True, if the command can be executed; otherwise, false.</returns>
        private bool CanPrintBarcode()
        {
            // Label printing uses the PrintLabelRack permission. Only the single SelectedResult is
            // checked here, but GetBarcodeList prints every item in SelectedResults.
            return this.SelectedResult != null
                && this.SelectedResult.IsActive == true
                && this.AuthorizationService.HasPermission(PermissionEnum.PrintLabelRack);
        }

        /// <summary>
        /// Shows or prints the barcodes of the selected results.
        /// </summary>
        private void PrintBarcode()
        {
            if (this.CanPrintBarcode() == false)
            {
                throw new InvalidOperationException();
            }

            // The default tag printer setting decides the output: either the labels are shown in a
            // popup, or they are sent straight to the default tag printer.
            if (this.PrinterService.IsDefaultTagToScreen())
            {
                this.NavigateToView("PopupRegion", "DisplayBarcodeView", null, this.GetBarcodeList());
            }

            else
            {
                this.DirectPrintService.PrintBarcodeLabels(this.GetBarcodeList(), this.PrinterService.DefaultTagPrinter, false);
            }
        }

        /// <summary>
        /// Builds one label per selected row, tagged with the non-conformance reason entity type.
        /// Given an empty selection, it returns an empty list.
        /// </summary>
        private IList<PrintBarcodeDTO> GetBarcodeList()
        {
            IList<PrintBarcodeDTO> barcodeList = new List<PrintBarcodeDTO>();

            foreach (var settingHeader in this.SelectedResults)
            {
                PrintBarcodeDTO dto = new PrintBarcodeDTO
                {
                    UniqueCode = settingHeader.UniqueCode,
                    Name = settingHeader.Description,
                    Type = PrintEntityTypeEnum.NonConformanceReason.ToString()
                };

                barcodeList.Add(dto);
            }

            return barcodeList;
        }

        /// <summary>
        /// Invoked when the selected result has changed.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            // The base handler runs first, then edit and print re-evaluate their CanExecute
            // against the new selection and its IsActive state.
            base.OnSelectedResultChanged();

            this._editCommand.RaiseCanExecuteChanged();
            this._printBarcodeCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Dispatches the service request to the server to search for the results.
        /// </summary>
        /// <param name="callback">A callback to execute after the request has succeeded.</param>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<NonConformanceReasonHeaderDTO>> callback)
        {
            // The search uses the current Filter, which the filter popup edits.
            this.DataService.DispatchRequest<SearchNonConformanceReasonRequest, NonConformanceReasonSearchResponse>(
                new SearchNonConformanceReasonRequest { EntityFilter = this.Filter },
                response => callback(response));
        }
    }
}
