/*
 * Shows logins found with a filter that asks for locked ones, and unlocks the selected login.
 * CreateDefaultFilter sets IsLocked before the base search runs, and DispatchSearchRequest sends
 * the filter as SearchLoginRequest. Each change of selection re-checks whether unlocking is
 * allowed. A finished unlock runs Search again with the same filter.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.UserManagement.ViewModels
{
    /// <summary>
    /// Opened as "LoginAdminView" by the User Management tab (ADMIN_EDIT_LOGINADMINISTRATION): the
    /// locked logins (the filter asks for IsLocked) and unlocking the selected one
    /// (UnlockLoginRequest), after which the list is searched again.
    /// </summary>
    [Export(typeof(ILoginAdminViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class LoginAdminViewModel : SearchResultsViewModel<LoginFilterDTO, LoginHeaderDTO>, ILoginAdminViewModel
    {
        #region Fields

        private readonly DelegateCommand _unlockCommand;

        #endregion

        #region Constructor

        [ImportingConstructor]
        public LoginAdminViewModel()
        {
            // CanUnlock is re-checked only when OnSelectedResultChanged raises CanExecuteChanged,
            // so the button follows the selection.
            _unlockCommand = new DelegateCommand(Unlock, CanUnlock);
        }

        #endregion

        #region Properties

        public override string Title
        {
            get { return "Login Administration"; }
        }

        public ICommand UnlockCommand { get { return _unlockCommand; } }

        #endregion

        #region Command Handlers

        /// <summary>
        /// Only a login with a locked period can be unlocked.
        /// </summary>
        private bool CanUnlock()
        {
            return SelectedResult != null && SelectedResult.LockedPeriod.HasValue;
        }

        private void Unlock()
        {
            if (!CanUnlock())
            {
                // Stops direct calls to the handler that skip CanExecute; with no selection or no
                // locked period, no request is sent.
                throw new InvalidOperationException();
            }

            // The response's content is not read; the callback re-runs Search for any response it
            // receives.
            DataService.DispatchRequest(new UnlockLoginRequest { EntityId = SelectedResult.Id }, (EmptyResponse response) => Search());
        }

        #endregion

        #region Methods

        protected override void CreateDefaultFilter(Action<LoginFilterDTO> callback)
        {
            // The base builds the filter through a callback, and IsLocked is set before it is
            // passed on, so even the first search asks for locked logins.
            base.CreateDefaultFilter(filter =>
            {
                filter.IsLocked = true;
                callback(filter);
            });
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            _unlockCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<LoginHeaderDTO>> callback)
        {
            // The cast fixes LoginSearchResponse as the request's response type; Action's
            // contravariance still lets the base callback receive it.
            DataService.DispatchRequest(new SearchLoginRequest { EntityFilter = Filter }, (Action<LoginSearchResponse>)callback);
        }

        #endregion
    }
}
