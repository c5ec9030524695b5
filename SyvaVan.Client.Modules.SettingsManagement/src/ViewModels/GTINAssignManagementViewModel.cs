/*
 * Lists pack specialities with their GTIN assignments and offers commands to assign, remove and
 * filter them. The search runs with the current Filter. The selected row decides whether Assign
 * and Remove are enabled, and selection changes re-query both commands. Assign opens the add/edit
 * popup in edit or add mode depending on whether the row already has an assignment. Remove asks
 * for confirmation before sending the remove request.
 */
namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows.Input;
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Regions;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Admin;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.Responses.Admin;
    using SyvaVan.Common.TransferObjects.Admin;

    /// <summary>
    /// GTIN Assignment Detail Filter Management View Model
    /// </summary>
    [Export(typeof(IGTINAssignManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class GTINAssignManagementViewModel : SearchResultsViewModel<GTINAssignFilterDTO, GTINAssignSearchDTO>, IGTINAssignManagementViewModel
    {
        #region Fields

        /// <summary>
        /// The three commands are created once in the constructor and exposed as ICommand. Assign
        /// and Remove keep their CanExecute delegates so they can be re-queried when the selection
        /// changes.
        /// </summary>
        private DelegateCommand _assignCommand;
        private DelegateCommand _filterCommand;
        private DelegateCommand _removeCommand;
        #endregion

        #region Constructor(s)

        /// <summary>
        /// MEF Constructor for <see cref="GTINAssignManagementViewModel"/>
        /// </summary>
        [ImportingConstructor]
        public GTINAssignManagementViewModel()
        {
            _assignCommand = new DelegateCommand(this.AssignGTIN, this.CanAssignGTIN);
            _removeCommand = new DelegateCommand(this.RemoveGTIN, this.CanRemoveGTIN);
            _filterCommand = new DelegateCommand(this.FilterGTIN);
        }

        #endregion

        #region Properties

        public ICommand AssignCommand
        {
            get
            {
                return _assignCommand;
            }
        }

        public ICommand RemoveCommand
        {
            get { return _removeCommand; }
        }

        public ICommand FilterCommand
        {
            get { return _filterCommand; }
        }

        public override string Title
        {
            get
            {
                return "GTIN Assignment Management";
            }
        }

        #endregion

        #region Command Implementations


        private bool CanAssignGTIN()
        {
            // A row must be selected and active, and the user needs the create permission, the
            // same permission the add/edit popup asks for on save.
            return this.SelectedResult != null && 
                   this.SelectedResult.IsActive &&
                   this.AuthorizationService.HasPermission(PermissionEnum.Access_SettingsMan_GTINCreate);
        }

        private void AssignGTIN()
        {
            // Guards against running the command directly while it is disabled.
            if (!this.CanAssignGTIN())
            {
                throw new InvalidOperationException();
            }


            UriQuery query = new UriQuery();

            // If there is a GTIN assigned, use it's ID, 
            if (this.SelectedResult.GTINAssignId.HasValue)
            {
                // With an id in the query the popup opens in edit mode for that assignment.
                query.Add("id", this.SelectedResult.GTINAssignId.Value.ToString());
            }
            // Else use the speciality ID, and pass the details to the assigment page
            else
            {
                // Without an assignment the popup adds a new one, and receives the speciality's id
                // and name under the keys its adding handler reads.
                query.Add("AdditionalId", this.SelectedResult.Id.ToString());
                query.Add("AdditionalInfo", this.SelectedResult.PackSpeciality);
            }

            this.NavigateToView("PopupRegion", "GTINAssignAddEditView", query, null);
        }


        private bool CanRemoveGTIN()
        {
            // Removing needs an active selected row that already has an assignment, plus the
            // delete permission; otherwise it returns false without checking permissions.
            if (this.SelectedResult != null  &&
                this.SelectedResult.IsActive &&
                this.SelectedResult.GTINAssignId.HasValue)
            {
                return this.AuthorizationService.HasPermission(PermissionEnum.Access_SettingsMan_GTINDelete);
            }
            return false;
        }


        private void RemoveGTIN()
        {
            if (!this.CanRemoveGTIN())
            {
                throw new InvalidOperationException();
            }

            // Nothing is removed unless the user confirms.
            this.RaiseConfirmInteractionRequest("Remove GTIN", "Please confirm you want to remove this GTIN reference from this speciality", c =>
            {
                if (c) // Remove
                {
                    this.RemoveGTINConfirmed();
                }
            });
        }

        private void RemoveGTINConfirmed()
        {
            // Sends the assignment id from the row, not the speciality id. The empty response goes
            // to OnDispatchedDeactivateRequest.
            this.DataService.DispatchRequest<RemoveGTINAssignRequest, EmptyResponse>(
                new RemoveGTINAssignRequest
                {
                    EntityId = this.SelectedResult.GTINAssignId.Value
                }, 
                response =>
                {
                   this.OnDispatchedDeactivateRequest(response);
                });

        }

        private void FilterGTIN()
        {
            // Hands the current Filter object to the filter popup, whose properties then edit it.
            this.NavigateToView("PopupRegion", "GTINAssignFilterView", null, this.Filter);
        }

        #endregion

        #region SearchResultsViewModel<GTINAssignFilterDTO, GTINAssignSearchDTO> Overrides

        /// <summary>
        /// Called when [navigated to view].
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        /// <param name="callback">The callback.</param>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            // Both commands depend on the selected row, so the view's enabled state is refreshed
            // on every selection change.
            this._assignCommand.RaiseCanExecuteChanged();
            this._removeCommand.RaiseCanExecuteChanged();

        }

        /// <summary>
        /// Called to create the default filter.
        /// </summary>
        /// <param name="callback">The callback.</param>
        protected override void CreateDefaultFilter(Action<GTINAssignFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {
                // The default search is limited to the user's default site location before
                // callback receives the filter.
                filter.SiteLocationId = this.AuthorizationService.DefaultSiteLocationId;
                callback(filter);
            });
        }

        /// <summary>
        /// Dispatches the search request.
        /// </summary>
        /// <param name="callback">The callback.</param>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<GTINAssignSearchDTO>> callback)
        {
            // Passes the callback straight through, so the base class handles the results.
            this.DataService.DispatchRequest<SearchGTINAssignRequest, GTINAssignSearchResponse>(new SearchGTINAssignRequest { EntityFilter = this.Filter }, callback);
        }

        #endregion
    }
}
