/*
 * Shows theatre group search results and lets a user with the right permissions filter, add, edit,
 * activate, deactivate and assign workstations to the selected group. Searches use the current
 * Filter, and each change of selection re-checks which commands are enabled. Assigning
 * workstations runs through a chain of callbacks: AssignWorkstation fetches the list,
 * SelectWorkstation ticks the ones already in the group and opens the picker, ValidateWorkstation
 * asks again if any ticked workstation belongs to another group, and UpdateWorkstation saves and
 * reloads. Each step reads SelectedResult when it runs, not when the chain started.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.TheatreManagement.Services;
using SyvaVan.Client.Modules.TheatreManagement.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Theatre;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// ViewModel to manage the TheatreGroup search results and their workstation assignments.
    /// </summary>
    [Export(typeof(ITheatreGroupManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TheatreGroupManagementViewModel : SearchResultsViewModel<TheatreGroupFilterDTO,
        TheatreGroupHeaderDTO>, ITheatreGroupManagementViewModel
    {
        #region Constants & Variables

        /// <summary>
        /// Used only to fetch the workstation list; every other request goes through the inherited
        /// DataService.
        /// </summary>
        private readonly ITheatreManagementDataService _theatreDataService;

        /// <summary>
        /// Filled by the fetch callback and read by SelectWorkstation, which rewrites each item's
        /// IsSelected flag every time the picker opens.
        /// </summary>
        private IList<TheatreWorkstationDTO> _workstationList;
        /// <summary>
        /// Created once here and exposed through AssignWorkstationRequest so the view can show the
        /// workstation picker when it is raised.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _assignWorkstationRequest;

        /// <summary>
        /// Filter has no can-execute check, so it is always enabled; add, edit and assign are gated
        /// by the Can methods passed below.
        /// </summary>
        private DelegateCommand _filterCommand;
        private DelegateCommand _addCommand;
        private DelegateCommand _editCommand;
        private DelegateCommand _assignWorkstationCommand;

        #endregion Constants & Variables

        #region Constructor

        [ImportingConstructor]
        public TheatreGroupManagementViewModel(ITheatreManagementDataService theatreDataService)
        {
            this._theatreDataService = theatreDataService;

            this._filterCommand = new DelegateCommand(this.FilterItem);
            this._addCommand = new DelegateCommand(this.AddItem, this.CanAddItem);
            this._editCommand = new DelegateCommand(this.EditItem, this.CanEditItem);
            this._assignWorkstationCommand = new DelegateCommand(this.AssignWorkstation, this.CanAssignWorkstation);

            this._assignWorkstationRequest = new InteractionRequest<Confirmation>();
        }

        #endregion Constructor

        #region ViewModel Construction

        public override string Title => "Theatre Group Management";

        public ICommand FilterCommand
        {
            get { return this._filterCommand; }
        }

        public ICommand AddCommand
        {
            get { return this._addCommand; }
        }

        public ICommand EditCommand
        {
            get { return this._editCommand; }
        }

        public ICommand AssignWorkstationCommand
        {
            get { return this._assignWorkstationCommand; }
        }

        #endregion ViewModel Construction

        #region Command Implementation

        /// <summary>
        /// Hands the current Filter object to the navigation call, which opens the filter view in
        /// the popup region.
        /// </summary>
        private void FilterItem()
        {
            NavigateToView("PopupRegion", "TheatreGroupFilterView", null, Filter);
        }

        private bool CanAddItem()
        {
            return AuthorizationService.HasPermission(PermissionEnum.TheatreGroupAdd);
        }

        private void AddItem()
        {
            // Guards against Execute being called directly while the permission check fails.
            if (!CanAddItem()) { throw new InvalidOperationException(); }

            NavigateToView("PopupRegion", "TheatreGroupAddEditView", null, null);
        }

        /// <summary>
        /// Editing needs a selected group that is still active, plus the edit permission, so
        /// deactivated groups cannot be edited until they are reactivated.
        /// </summary>
        private bool CanEditItem()
        {
            return SelectedResult != null && SelectedResult.IsActive &&
                   AuthorizationService.HasPermission(PermissionEnum.TheatreGroupEdit);
        }

        private void EditItem()
        {
            if (!CanEditItem()) { throw new InvalidOperationException(); }

            // The "id" query value tells the shared add/edit view which group to load; AddItem
            // navigates to the same view without it.
            var navQuery = new UriQuery();
            navQuery.Add("id", SelectedResult.Id.ToString());

            NavigateToView("PopupRegion", "TheatreGroupAddEditView", navQuery, null);
        }

        /// <summary>
        /// Uses the same rule as CanEditItem: an active selected group and the edit permission.
        /// </summary>
        private bool CanAssignWorkstation()
        {
            return SelectedResult != null && SelectedResult.IsActive &&
                   AuthorizationService.HasPermission(PermissionEnum.TheatreGroupEdit);
        }

        private void AssignWorkstation()
        {
            if (!CanAssignWorkstation())
            {
                throw new InvalidOperationException();
            }

            // The fetch is asynchronous. The result is copied into a List because the confirmation
            // callback later casts Content back to List<TheatreWorkstationDTO>.
            _theatreDataService.GetTheatreWorkstationList(list =>
            {
                _workstationList = new List<TheatreWorkstationDTO>(list);

                SelectWorkstation();
            });
        }

        private void SelectWorkstation()
        {
            // A workstation is ticked only when its TheatreGroupId equals the selected group's Id.
            // For group 7, workstations in groups 7, 3 and none come out ticked, unticked and
            // unticked.
            foreach (var work in _workstationList)
            {
                if (work.TheatreGroupId == SelectedResult.Id)
                {
                    work.IsSelected = true;
                }
                else
                {
                    work.IsSelected = false;
                }
            }

            // The picker receives the same list object, so the user's ticks change these DTOs
            // directly. Nothing is saved unless the dialog comes back confirmed.
            _assignWorkstationRequest.Raise(
                new Confirmation
                {
                    Title = "Assign Workstation(s) to " + SelectedResult.Name,
                    Content = _workstationList
                },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        this.ValidateWorkstation((List<TheatreWorkstationDTO>)confirmation.Content);
                    }
                });
        }

        private void ValidateWorkstation(List<TheatreWorkstationDTO> workstations)
        {
            // A conflict is a ticked workstation that has a group which is not the selected one.
            // With group 7 selected, a ticked workstation in group 3 is a conflict; a ticked one
            // in group 7 or in no group is not.
            var alreadyAssigned =
                workstations.Where(x => x.IsSelected && x.TheatreGroupId.HasValue &&
                       x.TheatreGroupId != SelectedResult.Id).Any();

            if (alreadyAssigned)
            {
                    var message =
                        "Some selected workstations are already assigned to a different Group.";

                    message += Environment.NewLine + Environment.NewLine;
                    message += "Do you wish to proceed with your selection and change their group to the selected group?";

                    // Saving waits for the second confirmation. The return stops the save below
                    // from running before the user has answered.
                    RaiseConfirmInteractionRequest("Already Assigned", message,
                        confirmed =>
                        {
                            if (confirmed)
                            {
                                UpdateWorkstation(workstations);
                            }
                        });


                    return;
            }

            UpdateWorkstation(workstations);
        }

        private void UpdateWorkstation(List<TheatreWorkstationDTO> workstations)
        {
            // Only ticked workstations are sent, together with the selected group's Id.
            var selectedWorkstations = workstations.Where(x => x.IsSelected).ToList();

            DataService.DispatchRequest<SaveTheatreWorkstationRequest, EmptyResponse>(
                new SaveTheatreWorkstationRequest
                {
                    Workstations = selectedWorkstations,
                    TheatreGroupId = SelectedResult.Id
                },
                callback =>
                {
                    // After the save completes, the view data is re-initialised and the search
                    // rerun so the grid shows the new assignments.
                    this.InitViewData();
                    this.Search();
                });
        }

        #endregion Command Implementation

        #region Implementation of INavigateAware

        public override bool RefreshWhenNavigatedBackToView => true;

        #endregion Implementation of INavigateAware

        #region Search Implementation

        /// <summary>
        /// Edit and assign both depend on SelectedResult, so their enabled state is re-evaluated
        /// after the base handler runs.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            _editCommand.RaiseCanExecuteChanged();
            _assignWorkstationCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Sends the current Filter with the search; the callback receives the typed search
        /// response.
        /// </summary>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<TheatreGroupHeaderDTO>> callback)
        {
            DataService.DispatchRequest<SearchTheatreGroupRequest, TheatreGroupSearchResponse>(
                new SearchTheatreGroupRequest { EntityFilter = Filter },
                callback);
        }

        #endregion Search Implementation

        #region Activate/Deactivate Implementation

        public IInteractionRequest AssignWorkstationRequest => _assignWorkstationRequest;

        /// <summary>
        /// Activation is offered only for an inactive selected group and needs its own permission,
        /// separate from deactivation.
        /// </summary>
        protected override bool CanActivate()
        {
            return SelectedResult != null &&
                   !SelectedResult.IsActive &&
                   AuthorizationService.HasPermission(PermissionEnum.TheatreGroupActivate);
        }

        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            // The response is only passed through to the caller's callback.
            DataService.DispatchRequest<ActivateTheatreGroupRequest, EmptyResponse>(
                new ActivateTheatreGroupRequest { EntityId = SelectedResult.Id },
                response =>
                {
                    callback(response);
                }
            );
        }

        protected override bool CanDeactivate()
        {
            return SelectedResult != null &&
                   SelectedResult.IsActive &&
                   AuthorizationService.HasPermission(PermissionEnum.TheatreGroupDeactivate);
        }

        /// <summary>
        /// Deactivation first asks for a reason of at most 50 characters. If the prompt is
        /// cancelled, nothing is sent; otherwise the reason goes with the request and the response
        /// is handed to OnDispatchedDeactivateRequest.
        /// </summary>
        protected override void DispatchDeactivateRequest()
        {
            RaiseQuickTextRequest(
                "Enter Reason",
                new Common.TransferObjects.Core.QuickTextDTO
                {
                    UserPrompt = "Please enter the reason for removing the Theatre Group",
                    MaxQuickTextLength = 50,
                    QuickText = string.Empty
                },
                (confirmed, content) =>
                {
                    if (!confirmed)
                        return;

                    DataService.DispatchRequest<DeactivateTheatreGroupRequest, EmptyResponse>(
                        new DeactivateTheatreGroupRequest
                        {
                            EntityId = SelectedResult.Id,
                            DeactivationReason = content.QuickText
                        },
                        response =>
                        {
                            OnDispatchedDeactivateRequest(response);
                        }
                    );
                });
        }

        #endregion Activate/Deactivate Implementation
    }
}
