/*
 * Lists the washers whose cycle can be reset and opens the reset form for the selected one. Each
 * search forces the reset-allowed flag and the user's default site into the filter before sending
 * the request. Changing the selection re-evaluates the reset command. The command is enabled only
 * for an Active or Retired washer when the user holds the cycle-reset permission. Running it opens
 * the reset edit view in the popup region, passing the washer id as a query parameter.
 */
namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    using Common.Enums;
    using Common.Requests.Washer;
    using Common.Responses;
    using Common.Responses.Washer;
    using Common.TransferObjects.Washer;
    using Infrastructure.ViewModels;
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Regions;
    using System;
    using System.ComponentModel.Composition;
    using System.Windows.Input;

    /// <summary>
    /// Represents the view model for the washer cycle reset management form.
    /// </summary>
    [Export(typeof(IWasherCycleResetManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class WasherCycleResetManagementViewModel :
        SearchResultsViewModel<WasherFilterDTO, WasherHeaderDTO>,
        IWasherCycleResetManagementViewModel
    {
        /// <summary>
        /// The field is typed as DelegateCommand rather than ICommand so that
        /// RaiseCanExecuteChanged can be called when the selection changes.
        /// </summary>
        private DelegateCommand _resetCycleCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="WasherCycleResetManagementViewModel"/> class.
        /// </summary>
        [ImportingConstructor]
        public WasherCycleResetManagementViewModel()
        {
            this._resetCycleCommand = new DelegateCommand(
                this.ResetCycle, this.CanResetCycle);
        }

        #region Public Properties

        public override string Title => "Washer Cycle Reset Management";

        public ICommand ResetCycleCommand => this._resetCycleCommand;

        #endregion Public Properties

        #region Command Callbacks

        private bool CanResetCycle()
        {
            // A row must be selected and its status must be Active or Retired; any other status,
            // or no selection, disables the command before permissions are checked.
            if (this.SelectedResult != null &&
                (this.SelectedResult.Status == TrackedEntityStatusEnum.Active || this.SelectedResult.Status == TrackedEntityStatusEnum.Retired))
            {
                return this.AuthorizationService.HasPermission(PermissionEnum.WasherCycleReset);
            }

            return false;
        }

        private void ResetCycle()
        {
            // This check is repeated because the method can run with a stale command state;
            // calling it while not allowed throws rather than navigating.
            if (!this.CanResetCycle())
            {
                throw new InvalidOperationException();
            }

            // The popup reads the washer to edit from the "id" query parameter.
            var parameters = new UriQuery { { "id", this.SelectedResult.Id.ToString() } };

            this.NavigateToView("PopupRegion", "WasherCycleResetEditView", parameters, null);
        }

        #endregion Command Callbacks

        #region SearchResultsViewModel Overrides

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Without this notification, the bound button would keep the enabled state computed
            // for the previously selected row.
            this._resetCycleCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<WasherHeaderDTO>> callback)
        {
            // Both values overwrite whatever the filter held, so results are always limited to
            // reset-eligible washers at the user's default site.
            this.Filter.AllowCycleReset = true;
            this.Filter.SiteLocationId = this.AuthorizationService.DefaultSiteLocationId;

            this.DataService.DispatchRequest<SearchWasherRequest, WasherSearchResponse>(
                new SearchWasherRequest { EntityFilter = this.Filter },
                response => callback(response));
        }

        #endregion SearchResultsViewModel Overrides
    }
}
