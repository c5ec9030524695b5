/*
 * Shows signed-off patient records as search results for transferring an item, and lets the user
 * pick one. The filter command opens the filter popup in PopupRegion with the current Filter.
 * Searches are limited to the theatres taken from the region context. Choosing a record navigates
 * back and publishes its Id on the Guid event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

using System.Windows.Input;

using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Commands;

using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Theatre;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using System.Linq;

using SyvaVan.Client.Modules.Theatre.Services;


namespace SyvaVan.Client.Modules.Theatre.ViewModels
{
    /// <summary>
    /// NonShared gives each import its own instance, and KeepAlive=false lets the region drop it
    /// when left.
    /// </summary>
    [Export(typeof(ITheatrePostSignOffTransferItemViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public sealed class TheatrePostSignOffTransferItemViewModel : SearchResultsViewModel<PatientRecordFilterDTO, PatientRecordHeaderDTO>, ITheatrePostSignOffTransferItemViewModel
    {
        #region Fields

        private readonly DelegateCommand _selectPatientRecordCommand;
        private readonly DelegateCommand _filterCommand;

        /// <summary>
        /// Taken from the region context on each navigation and turned into Id criteria at search
        /// time.
        /// </summary>
        private IEnumerable<TheatreHeaderDTO> _theatreList;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public TheatrePostSignOffTransferItemViewModel()
        {
            // Editing the filter is always allowed.
            _filterCommand = new DelegateCommand(EditFilter);

            // Selecting requires a current result; OnSelectedResultChanged keeps this in step.
            _selectPatientRecordCommand = new DelegateCommand(SelectPatientRecord, CanSelectPatientRecord);
        }

        #endregion

        #region Properties

        public ICommand SelectPatientRecordCommand { get { return _selectPatientRecordCommand; } }
        public ICommand FilterCommand { get { return _filterCommand; } }

        #endregion

        #region Command Implementation

        private void EditFilter()
        {
            // The current Filter is passed as the parameter, so the popup starts from the criteria
            // in use.
            NavigateToView("PopupRegion", "TheatrePostSignOffTransferItemFilterView", query: null, parameter: Filter);
        }

        private bool CanSelectPatientRecord()
        {
            return SelectedResult != null;
        }

        private void SelectPatientRecord()
        {
            // Navigates back before publishing, and SelectedResult is read after GoBack has been
            // called.
            GoBack();

            // Any subscriber to the plain Guid event receives this record Id.
            EventAggregator.GetEvent<CompositePresentationEvent<Guid>>().Publish(SelectedResult.Id);
        }

        #endregion

        #region Inherited Properties

        public override string Title { get { return "Transfer Item to Patient"; } }

        #endregion

        #region Inherited View Methods/Events

        // Fired whenever SelectedResult property is changed
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            // Raising CanExecute Event for SelectPatientRecordCommand
            _selectPatientRecordCommand.RaiseCanExecuteChanged();
        }
        #endregion

        #region Filter Changed
        public override CompositePresentationEvent<PatientRecordFilterDTO> FilterChangedEvent { get { return EventAggregator.GetEvent<PostSignOffTransferItemFilterEvent>(); } }
        #endregion

        #region Search and Results

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<PatientRecordHeaderDTO>> callback)
        {
            // With theatres known, the filter is limited to their Ids, so two theatres give two
            // Ids. A null or empty list leaves Filter.TheatreList as it was.
            if(_theatreList != null && _theatreList.Any())
            {
                Filter.TheatreList = _theatreList.Select(x => x.Id).ToList();
            }

            DataService.DispatchRequest<SearchPatientRecordRequest, SearchPatientRecordResponse>(new SearchPatientRecordRequest() { EntityFilter = Filter },
                    response =>
                    {
                        callback(response);
                    });
        }

        #endregion

        #region Inherited Methods

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // SignedOffOnly is forced before base navigation, whatever the incoming filter held.
            Filter.SignedOffOnly = true;
            _theatreList = GetDataFromRegionContext<IEnumerable<TheatreHeaderDTO>>();

            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void CreateDefaultFilter(Action<PatientRecordFilterDTO> callback)
        {
            base.CreateDefaultFilter(callback);

            // Set again after the base default filter is built, so a fresh default still searches
            // signed-off records only.
            Filter.SignedOffOnly = true;
        }

        #endregion
    }
}
