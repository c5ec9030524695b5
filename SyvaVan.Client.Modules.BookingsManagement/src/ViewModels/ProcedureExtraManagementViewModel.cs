/*
 * Drives the procedure cluster search-results screen, adding filter, view, add, duplicate,
 * multi-edit and resync commands plus activate/deactivate overrides on top of
 * SearchResultsViewModel. Add, view and duplicate all open ProcedureExtraManagePacksView in the
 * popup region and differ only in their query: no parameters, an id, or an id with IsDuplicating.
 * Multi-edit opens its own view with one id entry per selected row. Most commands combine a
 * permission with the current selection, so OnSelectedResultChanged re-queries them, and
 * navigation calls it again. Activating and deactivating the view publish a
 * SessionUserControlEvent with FunctionsView and BackgroundView respectively.
 */
using System;
using System.Linq;
using SyvaVan.Common.Enums;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Client.Infrastructure.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.Responses;
using SyvaVan.Common;
using Microsoft.Practices.Prism.Commands;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    [Export(typeof(IProcedureExtraManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ProcedureExtraManagementViewModel : SearchResultsViewModel<ProcedureExtraFilterDTO, ProcedureExtraHeaderDTO>, IProcedureExtraManagementViewModel
    {
        #region Fields

        private readonly DelegateCommand _addCommand;
        private readonly DelegateCommand _filterCommand;
        private readonly DelegateCommand _viewCommand;
        private readonly DelegateCommand _resyncBookingEngineCommand;
        private readonly DelegateCommand _duplicateCommand;
        private readonly DelegateCommand _multiEditCommand;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public ProcedureExtraManagementViewModel()
        {
            _addCommand = new DelegateCommand(Add, CanAdd);
            // The filter command is the only one without a CanExecute delegate, so it is always
            // enabled.
            _filterCommand = new DelegateCommand(FilterItem);
            _viewCommand = new DelegateCommand(View, CanView);
            _resyncBookingEngineCommand = new DelegateCommand(ResyncBookingEngine, CanResyncBookingEngine);
            _duplicateCommand = new DelegateCommand(Duplicate, CanDuplicate);
            _multiEditCommand = new DelegateCommand(MultiEdit, CanMultiEdit);
        }

        #endregion

        #region Properties

        public System.Windows.Input.ICommand FilterCommand { get { return _filterCommand; } }

        private void FilterItem()
        {
            // Hands the current Filter to the filter popup as the navigation's extra argument.
            NavigateToView("PopupRegion", "ProcedureExtraFilterView", null, Filter);
        }

        public System.Windows.Input.ICommand ViewCommand { get { return _viewCommand; } }

        private bool CanView()
        {
            // Viewing needs an active selected row as well as VIEW_PROCEDURE_CLUSTERS, so inactive
            // rows can't be opened.
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.VIEW_PROCEDURE_CLUSTERS);
        }

        private void View()
        {
            if (!CanView())
            {
                throw new InvalidOperationException();
            }

            var parameters = new Microsoft.Practices.Prism.UriQuery();
            parameters.Add("id", SelectedResult.Id.ToString());

            // Passes only the id; Duplicate sends the same id plus IsDuplicating to this same
            // view.
            NavigateToView("PopupRegion", "ProcedureExtraManagePacksView", parameters, null);
        }

        public System.Windows.Input.ICommand AddCommand { get { return _addCommand; } }

        private bool CanAdd()
        {
            return AuthorizationService.HasPermission(PermissionEnum.MAINTAIN_PROCEDURE_CLUSTERS);
        }

        private void Add()
        {
            if (!CanAdd())
            {
                throw new InvalidOperationException();
            }

            // Sends no parameters at all, unlike View and Duplicate.
            NavigateToView("PopupRegion", "ProcedureExtraManagePacksView", null, null);
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // The base runs first here; the add command and, through OnSelectedResultChanged, each
            // selection-dependent command are then re-queried, and that call also runs the base
            // selection handler again.
            _addCommand.RaiseCanExecuteChanged();
            OnSelectedResultChanged();
        }

        public override bool RefreshWhenNavigatedBackToView { get { return true; } }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ProcedureExtraHeaderDTO>> callback)
        {
            DataService.DispatchRequest(
                new SearchProcedureExtraRequest() { EntityFilter = Filter }, 
                (Action<ProcedureExtraSearchResponse>)callback
                );
        }

        #endregion

        #region IProcedureExtraManagementViewModel Members

        public System.Windows.Input.ICommand DuplicateCommand { get { return _duplicateCommand; } }

        private bool CanDuplicate()
        {
            // Unlike View, Duplicate also allows an inactive selected row.
            return SelectedResult != null && AuthorizationService.HasPermission(PermissionEnum.MAINTAIN_PROCEDURE_CLUSTERS);
        }

        private void Duplicate()
        {
            if (!CanDuplicate())
            {
                throw new InvalidOperationException();
            }

            var parameters = new Microsoft.Practices.Prism.UriQuery();
            parameters.Add("id", SelectedResult.Id.ToString());
            // true.ToString() gives "True", which is the value sent as IsDuplicating.
            parameters.Add("IsDuplicating", true.ToString());

            NavigateToView("PopupRegion", "ProcedureExtraManagePacksView", parameters, null);
        }

        public System.Windows.Input.ICommand MultiEditCommand { get { return _multiEditCommand; } }

        private bool CanMultiEdit()
        {
            // The command is enabled when at least one selected row is active, but MultiEdit
            // passes every selected row, including any inactive ones.
            return SelectedResults != null
                && SelectedResults.Any(x => x.IsActive)
                && AuthorizationService.HasPermission(PermissionEnum.MULTI_EDIT_PROCEDURE_CLUSTERS);
        }

        private void MultiEdit()
        {
            if (!CanMultiEdit())
            {
                throw new InvalidOperationException();
            }

            var parameters = new Microsoft.Practices.Prism.UriQuery();
            var ids = new List<Guid>();
            // Becomes true as soon as any selected row's ParentProcedureExtraId is null. For
            // example, row A with no parent plus row B whose parent is A gives two id entries and
            // AdditionalInfo "True", while B alone gives "False".
            bool hasParent = false;
            foreach (var v in SelectedResults)
            {
                // The key "id" is added once per row, so the query carries repeated id entries.
                parameters.Add("id", v.Id.ToString());
                ids.Add(v.Id);
                if (!v.ParentProcedureExtraId.HasValue)
                    hasParent = true;
            }
            parameters.Add("AdditionalInfo", hasParent.ToString());

            NavigateToView("PopupRegion", "ProcedureExtraMultiEditView", parameters, null);
        }

        public System.Windows.Input.ICommand ResyncBookingEngineCommand { get { return _resyncBookingEngineCommand; } }

        public bool IsResyncBookingEngineVisible
        {
            // Visibility depends on the permission alone; whether the button is enabled also
            // depends on the selection, through CanResyncBookingEngine.
            get { return AuthorizationService.HasPermission(PermissionEnum.RESYNC_PROCEDURE_CLUSTERS); }
        }

        private bool CanResyncBookingEngine()
        {
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.RESYNC_PROCEDURE_CLUSTERS);
        }

        private void ResyncBookingEngine()
        {
            if (!CanResyncBookingEngine())
            {
                throw new InvalidOperationException();
            }

            string message = "Do you want to resync the selected clusters, or all based on the current filter?";

            // A true answer here leads to a second confirmation and a filter-wide resync, while
            // false resyncs only the selected record straight away.
            RaiseConfirmInteractionRequest("Confirm Resync", message, "All", "One",
              (confirm) =>
              {
                  if (confirm)
                  {
                      string message2 = "Please confirm you want to resync ALL records based on the current filter.";

                      RaiseConfirmInteractionRequest("Resync All Procedure Clusters Selected", message2, "Resync", "Cancel",
                          (confirm2) =>
                          {
                              // Declining the second dialog sends nothing.
                              if (confirm2)
                              {
                                  var request = new ResyncBookingProcedureExtraRequest()
                                  {
                                  };

                                  // The filter-wide request carries the current Filter and leaves
                                  // ProcedureExtraId unset.
                                  request.filter = Filter;

                                  DataService.DispatchRequest(request,
                                    (EmptyResponse response) =>
                                    {
                                        this.RaiseNotificationRequest("Resync Procedure Cluster", "The procedure cluster have sent updated details to the bookings engine");
                                    });
                              }
                          });
                  }
                  else
                  {

                      // SelectedResult is read when the dialog answers, not when the command
                      // started, so the selection at that moment decides which record is resynced.
                      DataService.DispatchRequest(new ResyncBookingProcedureExtraRequest() { ProcedureExtraId = SelectedResult.Id },
                          (EmptyResponse response) => { RaiseNotificationRequest("Resync Procedure Cluster", "The procedure cluster has been sent to the bookings engine"); });
                  }

              });
        }

        #endregion

        #region Overrides

        public override string Title { get { return "Procedure Cluster Management"; } }

        protected override bool CanDeactivate()
        {
            // Deactivate needs an active row and Activate an inactive one, both under
            // ACTIVATE_PROCEDURE_CLUSTERS, so at most one of the two is enabled for any selection.
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.ACTIVATE_PROCEDURE_CLUSTERS);
        }

        protected override void DispatchDeactivateRequest()
        {
            // Deactivation reports back through the base's OnDispatchedDeactivateRequest, while
            // activation hands its response to the callback that the base supplies.
            DataService.DispatchRequest(
                new RemoveProcedureExtraRequest() { EntityId = SelectedResult.Id },
                (EmptyResponse response) => OnDispatchedDeactivateRequest(response)
                );
        }

        protected override bool CanActivate()
        {
            return SelectedResult != null && !SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.ACTIVATE_PROCEDURE_CLUSTERS);
        }

        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            DataService.DispatchRequest(
                new RecoverProcedureExtraRequest() { EntityId = SelectedResult.Id },
                (EmptyResponse response) => callback(response)
                );
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            // Add is not re-queried here because CanAdd depends only on the permission.
            _viewCommand.RaiseCanExecuteChanged();
            _resyncBookingEngineCommand.RaiseCanExecuteChanged();
            _duplicateCommand.RaiseCanExecuteChanged();
            _multiEditCommand.RaiseCanExecuteChanged();
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.FunctionsView);
        }

        protected override void OnViewDeactivated()
        {
            // Deactivation publishes before running the base handler, which is the reverse of the
            // order used on activation.
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.BackgroundView);

            base.OnViewDeactivated();
        }

        #endregion
    }
}
