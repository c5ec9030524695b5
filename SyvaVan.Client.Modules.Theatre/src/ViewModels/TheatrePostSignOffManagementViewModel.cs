/*
 * Lists post sign off patient records found by a SearchPatientRecordRequest built from the shared
 * filter, and offers commands to open the filter, edit the patient ID, edit a record or view it
 * read-only, each in PopupRegion. The editing commands need a selected result and, when the
 * IsNormalMode setting is on, the matching permission; viewing needs only a selection. On
 * navigation, a theatre list from the region context and the mode setting are read first, and any
 * non-empty theatre list then overrides the filter's theatres on every search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Input;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Responses;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.Responses.Theatre;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Client.Modules.Theatre.ViewModels
{
    /// <summary>
    /// Prism drops the view from its region once navigated away, and MEF builds a new instance for
    /// each import.
    /// </summary>
    [Export(typeof (ITheatrePostSignOffManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public sealed class TheatrePostSignOffManagementViewModel :
        SearchResultsViewModel<PatientRecordFilterDTO, PatientRecordHeaderDTO>, ITheatrePostSignOffManagementViewModel
    {
        private readonly DelegateCommand _filterCommand;

        private readonly DelegateCommand _editPatientIdCommand;
        private readonly DelegateCommand _editRecordCommand;
        private readonly DelegateCommand _viewRecordCommand;
        /// <summary>
        /// Theatres passed in through the region context; when non-empty they decide which theatres
        /// every search covers.
        /// </summary>
        private IEnumerable<TheatreHeaderDTO> _theatreList;
        /// <summary>
        /// When true, the edit commands also check permissions; when false, a selection alone
        /// enables them.
        /// </summary>
        private bool _isNormalMode;

        [ImportingConstructor]
        public TheatrePostSignOffManagementViewModel()
        {
            _filterCommand = new DelegateCommand(EditFilter);
            _editPatientIdCommand = new DelegateCommand(EditPatientId, CanEditPatientId);
            _editRecordCommand = new DelegateCommand(EditRecord, CanEditRecord);
            _viewRecordCommand = new DelegateCommand(ViewRecord, CanViewRecord);
        }

        public ICommand FilterCommand
        {
            get { return _filterCommand; }
        }

        public ICommand EditPatientIdCommand
        {
            get { return _editPatientIdCommand; }
        }

        public ICommand EditRecordCommand
        {
            get { return _editRecordCommand; }
        }

        public ICommand ViewRecordCommand
        {
            get { return _viewRecordCommand; }
        }

        private void EditFilter()
        {
            // Passes the current Filter to the filter popup, which publishes its changes through
            // PostSignOffManagementFilterEvent.
            NavigateToView("PopupRegion", "TheatrePostSignOffManagementFilterView", null, Filter);
        }
        private bool CanEditPatientId()
        {
            if (_isNormalMode)
                return SelectedResult != null && AuthorizationService.HasPermission(PermissionEnum.EditPatientId);
            return SelectedResult != null;
        }
        private void EditPatientId()
        {
            // Repeats the CanExecute check, so calling the method directly without a selection or,
            // in normal mode, without permission throws.
            if (!CanEditPatientId())
                throw new InvalidOperationException();
            var query = new Microsoft.Practices.Prism.UriQuery();
            query.Add("id", SelectedResult.Id.ToString());
            // This view gets the literal "Edit" as IsEditing, while the record views below get
            // "True" or "False" from bool.ToString.
            query.Add("IsEditing", "Edit");
            NavigateToView("PopupRegion", "PatientIdAddEditView", query);
        }
        private bool CanEditRecord()
        {
            if (_isNormalMode)
                return SelectedResult != null && AuthorizationService.HasPermission(PermissionEnum.EditPatientRecord);
            return SelectedResult != null;
        }
        private void EditRecord()
        {
            if (!CanEditRecord())
                throw new InvalidOperationException();
            var query = new Microsoft.Practices.Prism.UriQuery();
            query.Add("id", SelectedResult.Id.ToString());
            query.Add("IsEditing", (true).ToString());
            NavigateToView("PopupRegion", "PatientViewRecordPostSignOffView", query);
        }
        private bool CanViewRecord()
        {
            return SelectedResult != null;
        }

        private void ViewRecord()
        {
            if (!CanViewRecord())
                throw new InvalidOperationException();
            var query = new Microsoft.Practices.Prism.UriQuery();
            query.Add("id", SelectedResult.Id.ToString());
            query.Add("IsEditing", (false).ToString());
            NavigateToView("PopupRegion", "PatientViewRecordPostSignOffView", query);
        }

        public override string Title
        {
            get { return "Manage Post Sign Off Records"; }
        }
        /// <summary>
        /// Re-evaluates all three guarded commands whenever the selection changes, so their enabled
        /// state follows the selected row.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            _editPatientIdCommand.RaiseCanExecuteChanged();
            _editRecordCommand.RaiseCanExecuteChanged();
            _viewRecordCommand.RaiseCanExecuteChanged();
        }
        public override Microsoft.Practices.Prism.Events.CompositePresentationEvent<PatientRecordFilterDTO> FilterChangedEvent
        {
            get { return EventAggregator.GetEvent<PostSignOffManagementFilterEvent>(); }
        }
        /// <summary>
        /// Sends the search over the data service and hands the SearchPatientRecordResponse to the
        /// base class through the callback.
        /// </summary>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<PatientRecordHeaderDTO>> callback)
        {
            // If the region context gave theatres X and Y, the filter's theatre list becomes
            // exactly their two Ids, replacing any list chosen in the filter; a null or empty
            // context list keeps the filter's own list.
            if (_theatreList != null && _theatreList.Any())
            {
                Filter.TheatreList = _theatreList.Select(x => x.Id).ToList();
            }
            var request = new SearchPatientRecordRequest { EntityFilter = Filter };
            DataService.DispatchRequest<SearchPatientRecordRequest, SearchPatientRecordResponse>(
                request,
                response => callback.Invoke(response));
        }
                
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Both values are read before the base navigation handling so they are in place for
            // later searches and command checks.
            _theatreList = GetDataFromRegionContext<IEnumerable<TheatreHeaderDTO>>();
            _isNormalMode = SettingService.GetBooleanSetting(SettingEnum.IsNormalMode);
            base.OnNavigatedToView(navigationContext, callback);
        }
        /// <summary>
        /// The base must have set Filter by the time it returns, because SignedOffOnly is written
        /// to Filter directly after the call rather than inside the callback.
        /// </summary>
        protected override void CreateDefaultFilter(Action<PatientRecordFilterDTO> callback)
        {
            base.CreateDefaultFilter(callback);
            Filter.SignedOffOnly = true;

        }
    }
}
