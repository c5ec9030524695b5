/*
 * Lists availability checks that match a filter and opens the selected one for rank editing. The
 * base search class runs searches through DispatchSearchRequest and tracks SelectedResult. Each
 * selection change re-evaluates EditCommand, which is enabled only when the user has ViewList
 * permission and a row is selected. Editing opens the edit view in the popup region and passes it
 * the row's id and the current result count as the highest allowed rank. The default filter is
 * limited to the user's default site location.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using System;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using System.Windows.Input;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Client.Infrastructure.Services;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    [Export(typeof(IAvailabilityCheckManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class AvailabilityCheckManagementViewModel : SearchResultsViewModel<AvailabilityCheckFilterDTO, AvailabilityCheckHeaderDTO>, IAvailabilityCheckManagementViewModel
    {
        #region Constructor

        [ImportingConstructor]
        public AvailabilityCheckManagementViewModel()
        {
            // The command uses CanViewAvailabilityCheck as its guard, so it is enabled only when
            // the user has permission and a row is selected.
            _editCommand = new DelegateCommand(EditItem, CanViewAvailabilityCheck);
        }
        #endregion

        #region Fields

        private DelegateCommand _editCommand;

        #endregion

        #region Commands
        public ICommand EditCommand
        {
            get { return _editCommand; }
        }

        #endregion

        #region Methods

        private void EditItem()
        {
            // Repeats the guard, so a call without permission or selection stops here before
            // SelectedResult is dereferenced.
            if (!CanViewAvailabilityCheck())
                throw new InvalidOperationException();

            // MaxRank is the number of loaded rows, so with 12 results the edit view accepts ranks
            // up to 12. The edit view reads the value with int.Parse.
            var parameters = new UriQuery
            {
                {"MaxRank", Results.Count.ToString() },
                {"id",SelectedResult.Id.ToString() }
            };
 
            NavigateToView("PopupRegion", "AvailabilityCheckEditView", parameters, SelectedResult.Id);
        }

        private bool CanViewAvailabilityCheck()
        {
            return AuthorizationService.HasPermission(PermissionEnum.ViewList) && SelectedResult != null;
        }

        #endregion
        #region Overrides

        public override string Title
        {
            get { return "Availability Checks Management View"; }
        }

        /// <summary>
        /// Checks the Edit permission, which is separate from the ViewList permission that guards
        /// EditCommand.
        /// </summary>
        public bool HasPermissionForEdit
        {
            get { return AuthorizationService.HasPermission(PermissionEnum.Edit); }
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<AvailabilityCheckHeaderDTO>> callback)
        {
            DataService.DispatchRequest<SearchAvailabilityCheckRequest, AvailabilityCheckSearchResponse>(new SearchAvailabilityCheckRequest { EntityFilter = Filter }, callback);
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            // Without this the edit command would keep the enabled state it had for the previous
            // selection.
            _editCommand.RaiseCanExecuteChanged();
        }

        protected override void CreateDefaultFilter(Action<AvailabilityCheckFilterDTO> callback)
        {
            // The base builds the filter first. The site location is set on it before it goes to
            // the caller's callback.
            base.CreateDefaultFilter(filter =>
            {
                filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
                callback(filter);
            });
        }

        #endregion
    }
}
