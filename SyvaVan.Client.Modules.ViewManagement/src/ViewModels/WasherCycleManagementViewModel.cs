/*
 * Searches the washers of the user's default site location, including inactive ones, and opens the
 * cycle editor popup for the selected washer. Two commands share VerifyCycle. The button command
 * is enabled only for an active selection when the user holds CRUD_WASHER. The double-click
 * command is always enabled and relies on the same check inside VerifyCycle. After each search
 * with results, the first row is selected.
 */
using System;
using System.ComponentModel.Composition;

using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;

using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects.Washer;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    [Export(typeof(IWasherCycleManagementViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public class WasherCycleManagementViewModel : SearchResultsViewModel<WasherFilterDTO, WasherHeaderDTO>, IWasherCycleManagementViewModel
    {
        
        #region Private fields

        private readonly DelegateCommand _verifyCycleCommand;
        private readonly DelegateCommand _verifyCycleDoubleClickCommand;

        #endregion Private fields


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WasherCycleManagementViewModel"/> class.
        /// </summary>
        [ImportingConstructor]
        public WasherCycleManagementViewModel()
        {
            // CanVerifyCycle depends on the selection and its IsActive flag, so
            // OnSelectedResultChanged refreshes this command.
            _verifyCycleCommand = new DelegateCommand(VerifyCycle, CanVerifyCycle);
            // There is no CanExecute predicate, so double-clicking an inactive washer, or
            // double-clicking without permission, reaches VerifyCycle and does nothing there.
            _verifyCycleDoubleClickCommand = new DelegateCommand(VerifyCycle);
        }

        #endregion Constructors


        #region Public Properties

        public override string Title
        {
            get { return "Washer Cycle Management"; }
        }

        public System.Windows.Input.ICommand VerifyCycleCommand
        {
            get { return _verifyCycleCommand;  }
        }

        public System.Windows.Input.ICommand VerifyCycleDoubleClickCommand
        {
            get { return _verifyCycleDoubleClickCommand;  }
        }
        
        #endregion

        #region Commands callback

        private bool CanVerifyCycle()
        {
            return SelectedResult != null && SelectedResult.IsActive && AuthorizationService.HasPermission(PermissionEnum.CRUD_WASHER);
        }

        private void VerifyCycle()
        {
            // The guard repeats CanVerifyCycle because the double-click command does not check it
            // before invoking.
            if (!CanVerifyCycle()) return;
            var query = new UriQuery { { "id", SelectedResult.Id.ToString() } };
            // The washer id is the only query value, and WasherCycleEditView opens in the popup
            // region.
            NavigateToView("PopupRegion", "WasherCycleEditView", query , null);
        }

        #endregion Commands callback

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            _verifyCycleCommand.RaiseCanExecuteChanged();
            _verifyCycleDoubleClickCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<WasherHeaderDTO>> callback)
        {
            // Inactive washers are listed but cannot be verified, since CanVerifyCycle requires
            // IsActive.
            Filter.IncludeInactive = true;
            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;

            DataService.DispatchRequest<SearchWasherRequest, WasherSearchResponse>(new SearchWasherRequest { EntityFilter = Filter}, response =>
            {
                // Results is read only after callback has run, and an empty result leaves
                // SelectedResult as it was.
                callback(response);
                if (Results.Count > 0)
                {
                    SelectedResult = Results[0];
                }
            });
        }


    }
}
