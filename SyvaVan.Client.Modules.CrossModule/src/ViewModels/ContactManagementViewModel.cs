/*
 * Lists contacts found by a filter and lets the user open a popup to add a new contact or edit the
 * selected one. The inherited search logic calls DispatchSearchRequest, which sends the current
 * Filter through DataService and returns results through the callback it is given. Both commands
 * open the same add/edit view in PopupRegion. Only the "id" query parameter tells that view
 * whether it is editing or adding. OnSelectedResultChanged re-checks the edit rule each time the
 * selection moves.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Provides a ViewModel for an <see cref="IContactManagementViewModel" />.
    /// </summary>
    [Export(typeof(IContactManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ContactManagementViewModel : SearchResultsViewModel<ContactFilterDTO, ContactHeaderDTO>, IContactManagementViewModel
    {
        #region Private Fields

        private DelegateCommand _addContactCommand;
        private DelegateCommand _editContactCommand;
        #endregion Private Fields

        #region Constructor

        [ImportingConstructor]
        public ContactManagementViewModel()
        {
            // Each command pairs its action with a guard, and the view enables or disables the
            // bound button from that guard.
            this._addContactCommand = new DelegateCommand(AddContact, CanAddContact);
            this._editContactCommand = new DelegateCommand(EditContact, CanEditContact);
        }

        #endregion Constructor

        #region Public Properties

        public override string Title
        {
            get { return "Contact Management"; }
        }

        /// <summary>
        /// Gets the AddContactCommand
        /// </summary>
        public System.Windows.Input.ICommand AddContactCommand
        {
            get { return _addContactCommand; }
        }

        /// <summary>
        /// Gets the EditContactCommand
        /// </summary>
        public System.Windows.Input.ICommand EditContactCommand
        {
            get { return _editContactCommand; }
        }
        #endregion Public Properties

        #region Private Methods

        private bool CanAddContact()
        {
            // Adding depends on permission alone, not on any selected row.
            return AuthorizationService.HasPermission(PermissionEnum.AddContact);
        }

        private void AddContact()
        {
            if (!CanAddContact())
                throw new InvalidOperationException();

            // No query is passed, so the add/edit view opens without an id.
            base.NavigateToView("PopupRegion", "TriggeredEventContactAddEditView", null, null);
        }

        private bool CanEditContact()
        {
            // The null check comes first, so IsActive is never read when nothing is selected.
            // Inactive contacts cannot be edited even with permission.
            return this.SelectedResult != null && this.SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.EditContact);
        }

        private void EditContact()
        {
            if (!CanEditContact())
                throw new InvalidOperationException();

            var query = new UriQuery();
            // The selected contact's Guid is passed as the "id" value, so the popup knows which
            // contact to load.
            query.Add("id", this.SelectedResult.Id.ToString());
            base.NavigateToView("PopupRegion", "TriggeredEventContactAddEditView", query, null);
        }

        #endregion Private Methods

        #region Protected Methods

        public override bool RefreshWhenNavigatedBackToView //could go back from add contact
        {
            get
            {
                // Always true, so the base class is told to refresh the list on every return to
                // this view.
                return true;
            }
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Without this, the edit button would keep the enabled state worked out for the
            // previous selection.
            this._editContactCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<Common.Responses.SearchEntityResponse<ContactHeaderDTO>> callback)
        {

            // The response type is given explicitly, while the callback is typed on the base
            // search response.
            DataService.DispatchRequest<SearchContactRequest, ContactSearchResponse>(new SearchContactRequest() { EntityFilter = this.Filter }, callback);
        }

        #endregion Protected Methods
    }
}
