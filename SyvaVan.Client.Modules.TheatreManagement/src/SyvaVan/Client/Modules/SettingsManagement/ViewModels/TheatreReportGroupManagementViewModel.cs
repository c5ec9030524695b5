/*
 * Lists theatre report groups through the inherited search flow and opens the filter and add/edit
 * views in "PopupRegion". It also lets the user assign theatres to the selected group. Assigning
 * fetches the theatre list, ticks the theatres already in the selected group and shows a dialog.
 * If any ticked theatre belongs to another group it asks for confirmation, then saves the ticked
 * ids and reloads. Edit, assign, activate and deactivate depend on SelectedResult, its IsActive
 * flag and a permission, so OnSelectedResultChanged re-evaluates the edit and assign commands.
 * Activate and deactivate requests go through the shared DataService, and deactivation first asks
 * for a reason.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.TheatreManagement.ViewModels;
using SyvaVan.Client.Modules.TheatreManagement.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Theatre;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Theatre;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;


namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// MEF exports this under its interface, and KeepAlive = false lets Prism drop the instance
    /// from the region once it is navigated away from.
    /// </summary>
    [Export(typeof(ITheatreReportGroupManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TheatreReportGroupManagementViewModel :
        SearchResultsViewModel<TheatreReportGroupFilterDTO, TheatreReportGroupHeaderDTO>, ITheatreReportGroupManagementViewModel
    {
        private readonly ITheatreManagementDataService _theatreDataService;
        /// <summary>
        /// Holds the theatre list from the latest assign request. The AssignTheatre callback,
        /// SelectTheatreGroup and the dialog callback all share it, and it is null until the first
        /// assignment.
        /// </summary>
        private IList<TheatreReportGroupTheatreDTO> _theatreGroupList;
        /// <summary>
        /// The dialog request the view listens to through AssignTheatreGroupRequest; its Content
        /// carries _theatreGroupList.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _assignTheatreGroupRequest;
        private DelegateCommand _filterCommand;
        private DelegateCommand _addCommand;
        private DelegateCommand _editCommand;
        private DelegateCommand _assignTheatreCommand;

        [ImportingConstructor]
        public TheatreReportGroupManagementViewModel(ITheatreManagementDataService theatreDataService)
        {
            _theatreDataService = theatreDataService;

            // The filter command has no CanExecute predicate, so it is never disabled; the other
            // three are gated by permission and selection.
            _filterCommand = new DelegateCommand(FilterItem);
            _addCommand = new DelegateCommand(AddItem, CanAddItem);
            _editCommand = new DelegateCommand(EditItem, CanEditItem);
            _assignTheatreCommand = new DelegateCommand(AssignTheatre, CanAssignTheatre);

            _assignTheatreGroupRequest = new InteractionRequest<Confirmation>();
        }

        public override string Title
        {
            get
            {
                return "Theatre Report Group Management";
            }
        }

        public ICommand FilterCommand
        {
            get
            {
                return _filterCommand;
            }
        }

        public ICommand AddCommand
        {
            get
            {
                return _addCommand;
            }
        }

        public ICommand EditCommand
        {
            get
            {
                return _editCommand;
            }
        }

        public ICommand AssignTheatreCommand
        {
            get
            {
                return _assignTheatreCommand;
            }
        }

        private void FilterItem()
        {
            // Passes the current Filter as the last argument to the filter popup.
            NavigateToView(
                "PopupRegion",
                "TheatreReportGroupFilterView",
                null,
                Filter
                );
        }

        private bool CanAddItem()
        {
            return AuthorizationService.HasPermission(PermissionEnum.AddTheatreReportGroup);
        }

        private void AddItem()
        {
            // Execute can be called without consulting CanExecute, so the condition is re-checked
            // here.
            if (!CanAddItem())
            {
                throw new InvalidOperationException();
            }

            NavigateToView(
                    "PopupRegion",
                    "TheatreReportGroupAddEditView",
                    null,
                    null);
        }

        private bool CanEditItem()
        {
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.EditTheatreReportGroup);
        }

        private void EditItem()
        {
            if (!CanEditItem())
            {
                throw new InvalidOperationException();
            }

            // The group id goes into the query, which is the only difference from AddItem's call
            // to the same view.
            var query = new UriQuery();
            query.Add("id", SelectedResult.Id.ToString());

            NavigateToView(
                    "PopupRegion",
                    "TheatreReportGroupAddEditView",
                    query,
                    null);
        }
                      
        private bool CanAssignTheatre()
        {
            // Uses the edit permission and the same condition as CanEditItem, so both buttons
            // enable and disable together.
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.EditTheatreReportGroup);
        }
             
        private void AssignTheatre()
        {
            if (!CanAssignTheatre())
            {
                throw new InvalidOperationException();
            }

            // Asynchronous: the dialog opens only from the callback. Copying into a new List
            // matters because the dialog callback casts Content back to List.
            _theatreDataService.GetTheatreReportGroupTheatreList(list =>
            {
                _theatreGroupList = new List<TheatreReportGroupTheatreDTO>(list);
                SelectTheatreGroup();
            });
        }

        private void SelectTheatreGroup()
        {
            // Marks current membership. With selected group G, a theatre whose
            // TheatreReportGroupId is G is ticked, while one with null or group H is unticked.
            foreach (var theatre in _theatreGroupList)
            {
                if (theatre.TheatreReportGroupId == SelectedResult.Id)
                { theatre.IsSelected = true; }
                else
                { theatre.IsSelected = false; }
            }

            // The callback runs when the dialog closes; unless it was confirmed, the user's ticks
            // are discarded and nothing is saved.
            _assignTheatreGroupRequest.Raise(
               new Confirmation { Title = "Assign Theatres(s) to Report Group " + SelectedResult.Name, Content = _theatreGroupList },
            (Confirmation confirmation) =>
            {
                if (confirmation.Confirmed)
                {
                    // The cast succeeds because Content was set to the List created from the
                    // service result.
                    ValidateTheatreGroup((List<TheatreReportGroupTheatreDTO>)confirmation.Content);
                }
            });
        }

        private void ValidateTheatreGroup(List<TheatreReportGroupTheatreDTO> theatreGroups)
        {
            // Warns only when a ticked theatre would move from another group. Example: with G
            // selected, ticking a theatre in group H triggers the prompt, while ticking one with a
            // null group goes straight to the save.
            if (theatreGroups.Where(x => x.IsSelected == true && x.TheatreReportGroupId != null && x.TheatreReportGroupId != SelectedResult.Id).Any())
            {
                string content = "Some selected theatre groups are already assigned to a different report group.";
                content += Environment.NewLine + Environment.NewLine;
                content += "Do you wish to proceed with your selection and change their group to the selected report group?";

                // Declining the prompt abandons the whole save, not just the conflicting theatres.
                RaiseConfirmInteractionRequest("Already Assigned", content, (bool confirmed) =>
                {
                    if (confirmed)
                    { UpdateReportGroup(theatreGroups); }
                });
            }
            else
            {
                UpdateReportGroup(theatreGroups);
            }
        }

        private void UpdateReportGroup(List<TheatreReportGroupTheatreDTO> theatreGroups)
        {
            // Only ticked theatre ids are sent with the group id; if nothing is ticked the list is
            // empty.
            List<Guid> theatreIds = theatreGroups.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();

            DataService.DispatchRequest<SaveTheatreReportGroupTheatreRequest, EmptyResponse>(
            new SaveTheatreReportGroupTheatreRequest
            {
                TheatreGroupIds = theatreIds,
                TheatreReportGroupId = SelectedResult.Id
            },
            (EmptyResponse callback) =>
            {
                // After the save completes, the view data and the search results are both reloaded
                // so the grid shows the new assignments.
                InitViewData();
                Search();
            });
        }

        public override bool RefreshWhenNavigatedBackToView
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Edit and assign depend on SelectedResult, so without raising CanExecuteChanged their
        /// buttons would keep the enabled state of the previous row. Add depends only on permission
        /// and needs no refresh.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            _editCommand.RaiseCanExecuteChanged();
            _assignTheatreCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<TheatreReportGroupHeaderDTO>> callback)
        {
            DataService.DispatchRequest<SearchTheatreReportGroupRequest, TheatreReportGroupSearchResponse>(
                new SearchTheatreReportGroupRequest { EntityFilter = Filter },
                callback);
        }

        protected override bool CanActivate()
        {
            // The mirror of CanDeactivate: only an inactive selected group can be activated.
            return SelectedResult != null && !SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.ActivateTheatreReportGroup);
        }

        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            // The lambda forwards the response to the caller's callback unchanged.
            DataService.DispatchRequest<ActivateTheatreReportGroupRequest, EmptyResponse>(
                new ActivateTheatreReportGroupRequest { EntityId = SelectedResult.Id },
                (EmptyResponse response) =>
                {
                    callback(response);
                }
            );
        }

        protected override bool CanDeactivate()
        {
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.DeactivateTheatreReportGroup);
        }

        protected override void DispatchDeactivateRequest()
        {
            // Opens a reason prompt starting empty and limited to 50 characters. If the prompt is
            // cancelled, no request is sent.
            RaiseQuickTextRequest(
                "Enter Reason",
                new QuickTextDTO
                {
                    UserPrompt = "Please enter the reason for removing the Theatre Report Group",
                    MaxQuickTextLength = 50,
                    QuickText = string.Empty
                },
                (confirmed, content) =>
                {
                    if (confirmed)
                    {
                        DataService.DispatchRequest<DeactivateTheatreReportGroupRequest, EmptyResponse>(
                        new DeactivateTheatreReportGroupRequest { EntityId = SelectedResult.Id, DeactivationReason = content.QuickText },
                        (EmptyResponse response) =>
                        {
                            OnDispatchedDeactivateRequest(response);
                        }
                        );
                    }
                }
            );
        }

        /// <summary>
        /// The view binds to this to show the assign dialog raised in SelectTheatreGroup.
        /// </summary>
        public IInteractionRequest AssignTheatreGroupRequest
        {
            get
            {
                return _assignTheatreGroupRequest;
            }
        }
    }
}
