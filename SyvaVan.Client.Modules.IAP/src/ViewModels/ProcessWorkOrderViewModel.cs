/*
 * Lists work orders whose status is NotStarted and processes the selected one. Processing copies
 * the selected header into a WorkOrderDTO and sends a ProcessWorkOrderRequest. On success it
 * fetches the pack's main label data, prints labels scaled by the work order quantity, and
 * searches again. The button command and a grid selection both reach ProcessWorkOrder, and both
 * need a selected row. Activating the view publishes a Secondary session-control state, and
 * deactivating it publishes None.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.IAP.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Exported through MEF as IProcessWorkOrderViewModel. KeepAlive = false lets the region drop
    /// this instance when the view is left, so each navigation gets a fresh view model.
    /// </summary>
    [Export(typeof(IProcessWorkOrderViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ProcessWorkOrderViewModel : SearchResultsViewModel<WorkOrderFilterDTO, WorkOrderHeaderDTO>, IProcessWorkOrderViewModel
    {
        #region Commands

        private DelegateCommand _processWorkOrderCommand;
        private DelegateCommand _gridSelectCommand;

        #endregion

        #region Properties

        /// <summary>
        /// Filled by MEF property import after construction, so it cannot be used in the
        /// constructor. Only the label-data callback uses it.
        /// </summary>
        [Import]
        private IIAPPrintService IAPPrintService { get; set; }

        #endregion

        #region Constructor

        [ImportingConstructor]
        public ProcessWorkOrderViewModel()
        {
            // The Process button is enabled only while a row is selected; OnSelectedResultChanged
            // re-raises CanExecute so the button follows the selection.
            _processWorkOrderCommand = new DelegateCommand(ProcessWorkOrder, CanProcessWorkOrder);
            // Grid selection has no CanExecute check; with no row selected it does nothing.
            _gridSelectCommand = new DelegateCommand(() => { if (CanProcessWorkOrder()) ProcessWorkOrder(); });
        }

        #endregion

        #region IProcessWorkOrderViewModel Implementation

        public override string Title
        {
            get { return "Process Work Order"; }
        }

        public ICommand ProcessWorkOrderCommand
        {
            get { return _processWorkOrderCommand; }
        }

        public ICommand GridSelectCommand
        {
            get { return _gridSelectCommand; }
        }

        private bool CanProcessWorkOrder()
        {
            return SelectedResult != null;
        }

        private void ProcessWorkOrder()
        {
            // Execute can be invoked without a prior CanExecute check, so a direct call with no
            // selection fails here instead of dereferencing a null SelectedResult.
            if (!CanProcessWorkOrder())
            {
                throw new InvalidOperationException();
            }

            // Builds the full transfer object the process request expects from the fields of the
            // selected search header.
            var newWorkOrder = new WorkOrderDTO();
            newWorkOrder.Id = SelectedResult.Id;
            newWorkOrder.CreationDate = SelectedResult.CreationDate;
            newWorkOrder.Operator = SelectedResult.Operator;
            newWorkOrder.PackId = SelectedResult.PackId;
            newWorkOrder.Quantity = SelectedResult.Quantity;
            newWorkOrder.TransferPointId = SelectedResult.TransferPointId;
            newWorkOrder.CreationDate = SelectedResult.CreationDate;
            newWorkOrder.PackScannableCode = SelectedResult.PackScannableCode;

            SaveWorkOrderRequest(newWorkOrder);
        }
        private void SaveWorkOrderRequest(WorkOrderDTO workOrder)
        {
            // build request
            var request = new ProcessWorkOrderRequest
            {
                Entity = workOrder
            };

            // send request to the server
            DataService.DispatchRequest<ProcessWorkOrderRequest, WorkOrderResponse>(
                request,
                response =>
                {
                    // A failed response does nothing here: no labels are printed and the list is
                    // not refreshed.
                    if (response.IsSuccess)
                    {
                        // Print Pack Item
                        PrintPackItem(response.Entity.PackId, (int)workOrder.Quantity);
                        // Re-runs the NotStarted search so the list reflects the server state
                        // after processing.
                        Search();
                    }
                });
        }
        /// <summary>
        /// Requests main label data for the pack with item action labels excluded, then prints it
        /// once the response arrives.
        /// </summary>
        private void PrintPackItem(Guid Id, int quantity)
        {
            var request = new GetMainLabelDataRequest { EntityId = Id, IncludeItemActionLabels = false };

            // send request to the server
            DataService.DispatchRequest<GetMainLabelDataRequest, MainLabelDataResponse>(
                request,
                response =>
                {
                    if (response.IsSuccess && response.Entity != null)
                    {
                        // Multiplies each label count by the work order quantity, so 2 main labels
                        // with a quantity of 5 become 10; the check list and secondary label
                        // counts scale the same way.
                        response.Entity.PrintOption.NoOfCheckLists = response.Entity.PrintOption.NoOfCheckLists * quantity;
                        response.Entity.PrintOption.NoOfMainLabels = response.Entity.PrintOption.NoOfMainLabels * quantity;
                        response.Entity.PrintOption.NoOfSecondaryLabels = response.Entity.PrintOption.NoOfSecondaryLabels * quantity;
                        // The eight boolean flags are positional, and their meaning is defined by
                        // IIAPPrintService.
                        IAPPrintService.IAPPrintRequest(response.Entity, false, false, false, false, true, true, false, false);
                    }
                });
        }
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            // Keeps the Process button's enabled state in step with the grid selection.
            _processWorkOrderCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<Common.Responses.SearchEntityResponse<WorkOrderHeaderDTO>> callback)
        {
            // Overwrites whatever status the filter held before every search, so only NotStarted
            // work orders are ever listed.
            Filter.Status = WorkOrderStatusEnum.NotStarted;
            var request = new SearchWorkOrderRequest { EntityFilter = Filter };

            DataService.DispatchRequest<SearchWorkOrderRequest, SearchWorkOrderResponse>(
                request,
                response =>
                {
                    // Hands the response to the base class callback, which handles the results.
                    callback(response);
                });
        }

        public override bool RefreshWhenNavigatedBackToView
        {
            get { return false; }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            // Paired with OnViewDeactivated, which publishes None; changing one without the other
            // leaves the session control in the wrong state.
            EventAggregator.GetEvent<Infrastructure.Events.SessionUserControlEvent>().Publish(SessionUserControlEnum.Secondary);
        }

        protected override void OnViewDeactivated()
        {
            // Resets the session control before base deactivation runs.
            EventAggregator.GetEvent<Infrastructure.Events.SessionUserControlEvent>().Publish(SessionUserControlEnum.None);
            base.OnViewDeactivated();
        }

        #endregion
    }
}
