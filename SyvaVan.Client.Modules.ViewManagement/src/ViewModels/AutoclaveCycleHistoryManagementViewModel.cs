/*
 * Lists autoclave machine cycles for a date range and, for the chosen cycle, the tracking notes
 * recorded against it. It also offers commands to add or edit notes, view pack contents and open
 * an attached printout. InitViewData sets a seven-day range and calls initAutoclaves, which fills
 * Autoclaves. Setting SelectedAutoclave puts its Id into Filter.TrackingId and runs the base
 * Search, which calls DispatchSearchRequest to fill Results. Both requests share the one Filter
 * object, and each rewrites Filter.Status before sending. The _addNote flag, set before a note
 * popup opens, makes the view search again when navigated back to it.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Client.Infrastructure;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Responses;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Extensions;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Client.Infrastructure.Util;
using System.Linq;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// Auto clave search & management view model.
    /// </summary>
    [Export(typeof(IAutoclaveCycleHistoryManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class AutoclaveCycleHistoryManagementViewModel :
        SearchResultsViewModel<TrackingHistoryFilterDTO, MachineCycleNotesHistoryDTO>, IAutoclaveCycleHistoryManagementViewModel
    {
        /// <summary>
        /// Backing list of cycles from GetAllMachineCyclesRequest; each load replaces it as a whole
        /// rather than editing it in place.
        /// </summary>
        private ObservableCollection<MachineCycleHistoryDTO> _returnResults;
        /// <summary>
        /// Cycle whose notes are shown; separate from the base class's SelectedResult, which is a
        /// note row in Results.
        /// </summary>
        private MachineCycleHistoryDTO _selectedAutoclave;

        private readonly DelegateCommand _addAdditionalNotesCommand;
        private readonly DelegateCommand _viewContentsCommand;
        private readonly DelegateCommand _editNoteCommand;
        private readonly DelegateCommand _refreshSummaryCommand;
        private readonly DelegateCommand _viewImageCommand;
        /// <summary>
        /// Set when a note add or edit popup is opened and read on return to re-run the notes
        /// search; cleared in the search callback and in InitViewData.
        /// </summary>
        private bool _addNote;
        /// <summary>
        /// Constructor
        /// </summary>
        [ImportingConstructor]
        public AutoclaveCycleHistoryManagementViewModel()
        {
            _returnResults = new ObservableCollection<MachineCycleHistoryDTO>();

            // These can-execute delegates read SelectedResult, so their state is recomputed only
            // in OnSelectedResultChanged.
            _addAdditionalNotesCommand = new DelegateCommand(AddAdditionalNotes, CanAddAdditionalNotes);
            _viewContentsCommand = new DelegateCommand(ViewContents, CanViewContents);
            _editNoteCommand = new DelegateCommand(EditNote, CanEditNote);
            // Refresh has no can-execute check; it reloads the cycle list with the dates currently
            // on the filter.
            _refreshSummaryCommand = new DelegateCommand(initAutoclaves);
            _viewImageCommand = new DelegateCommand(ViewImage, CanViewImage);
        }

        #region ICommands

        /// <summary>
        /// Adds additional notes to the selected cycle details
        /// </summary>
        public ICommand AddAdditionalNotesCommand
        {
            get { return _addAdditionalNotesCommand; }
        }

        /// <summary>
        /// Handles ability to edit the selected note
        /// </summary>
        public ICommand EditNoteCommand
        {
            get { return _editNoteCommand; }
        }

        /// <summary>
        /// View Autoclave contents command
        /// </summary>
        public ICommand ViewContentsCommand
        {
            get { return _viewContentsCommand; }
        }

        /// <summary>
        /// Refresh summary command
        /// </summary>
        public ICommand RefreshSummaryCommand
        {
            get { return _refreshSummaryCommand; }
        }

        /// <summary>
        /// View attached image command
        /// </summary>
        public ICommand ViewImageCommand
        {
            get { return _viewImageCommand; }
        }

        #endregion

        #region Exposed Properties

        /// <summary>
        /// Gets or sets the start date
        /// </summary>
        public DateTime? StartDate
        {
            // Reads and writes Filter directly, so the range entered here is exactly what
            // initAutoclaves sends.
            get { return Filter.FromDate; }
            set
            {
                if (Filter.FromDate != value)
                {
                    Filter.FromDate = value;
                    RaisePropertyChanged(() => StartDate);
                }
            }
        }

        /// <summary>
        /// Gets or sets the end date
        /// </summary>
        public DateTime? EndDate
        {
            get { return Filter.ToDate; }
            set
            {
                if (Filter.ToDate != value)
                {
                    Filter.ToDate = value;
                    RaisePropertyChanged(() => EndDate);
                }
            }
        }

        /// <summary>
        /// Gets or sets the search results in an observable collection
        /// </summary>
        public ObservableCollection<MachineCycleHistoryDTO> Autoclaves
        {
            get { return _returnResults; }
            set
            {
                if (_returnResults != value)
                {
                    _returnResults = value;
                    RaisePropertyChanged(() => Autoclaves);
                }

            }
        }

        /// <summary>
        /// Gets or sets the selected result being displayed in the UI.
        /// </summary>
        public MachineCycleHistoryDTO SelectedAutoclave
        {
            get { return _selectedAutoclave; }
            set
            {
                // Reference comparison, so assigning the same instance again does not reload its
                // notes.
                if (_selectedAutoclave != value)
                {
                    _selectedAutoclave = value;
                    OnSelectedAutoclaveChanged();
                }
            }
        }

        #endregion Exposed Properties

        #region Private Methods

        private bool CanViewImage()
        {
            // Disabled when no note row is selected or the row has no printout attached.
            return SelectedResult != null && SelectedResult.HasPrintoutFile;

        }

        private void ViewImage()
        {
            // The id and FromFunction pair is passed to the image viewer as query parameters.
            var parms = new UriQuery();
            parms.Add("id", SelectedResult.CycleMachineImageId.ToString());
            parms.Add("FromFunction", MediaSourceEnum.AutoClaveHistory.ToString());


            // Only image printouts open in the popup viewer; any other file type is fetched and
            // handed to DocumentHelper to open.
            switch (SelectedResult.PrintoutFileType)
            {
                case ImageAndDocumentTypeEnum.Image:
                    NavigateToView(RegionNames.PopupRegion, ViewNames.ImageViewerView, parms);
                    break;
                default:
                    GetCycleDocument();
                    break;

            }

        }


        private void GetCycleDocument()
        {


            try
            {
                // Without an image id, nothing is requested and no message is shown.
                if (SelectedResult.CycleMachineImageId.HasValue)
                {

                    var request = new GetMediaFileForEntityRequest()
                    {
                        EntityId = SelectedResult.CycleMachineImageId.Value,
                        MediaType = MediaSourceEnum.AutoClaveHistory
                    };
                    // The response is handled in the callback; on success, its file stream and
                    // name go to DocumentHelper.OpenDocument.
                    DataService.DispatchRequest<GetMediaFileForEntityRequest, MediaFileResponse>(request, response =>
                    {
                        if (response.IsSuccess && response.Entity != null)
                        {
                            DocumentHelper.OpenDocument(response.Entity.FileStream, response.Entity.FileName);
                        }
                        else
                        {
                            // Fallback text, used when the response failed or had no entity and
                            // gave no failure reason.
                            string reason = "Document not found";

                            if (!string.IsNullOrEmpty(response.FailureReason))
                            {
                                reason = response.FailureReason;
                            }


                            RaiseNotificationRequest("No Associated Document", reason);


                        }
                    });

                }
            }
            catch (Exception error)
            {

                // Exceptions thrown while building or dispatching the request are shown as the
                // same notification instead of propagating.
                RaiseNotificationRequest("No Associated Document", error.Message);

            }


        }


        private void AddAdditionalNotes()
        {
            // Makes OnNavigatedBackToView search again, so the new note appears when the popup
            // closes.
            _addNote = true;
            // False marks the popup as adding a note, and EditNote sets it true; the selected row
            // is passed to the popup as navigation data.
            SelectedResult.IsNoteEdit = false;
            NavigateToView(RegionNames.PopupRegion,
               ViewNames.AutoclaveAdditionalNoteHistoryAddEditView,
               null, SelectedResult);
        }

        private bool CanAddAdditionalNotes()
        {
            // Needs a selected note row and the WasherAdditionalNoteAdd permission.
            if (SelectedResult != null && AuthorizationService.HasPermission(PermissionEnum.WasherAdditionalNoteAdd))
            {

                return true;
            }

            return false;
        }


        private void EditNote()
        {


            // Uses the same popup and refresh flag as adding; only IsNoteEdit differs.
            _addNote = true;
            SelectedResult.IsNoteEdit = true;
            NavigateToView(RegionNames.PopupRegion,
               ViewNames.AutoclaveAdditionalNoteHistoryAddEditView,
               null, SelectedResult);

        }

        private bool CanEditNote()
        {
            if (SelectedResult != null)
            {
                var NoteID = SelectedResult.AdditionalTrackingHistoryId;

                if (SelectedResult.AdditionalTrackingHistoryId != Guid.Empty)
                {
                    // Editing is allowed only for a row tied to an additional tracking history
                    // entry that has no NoteId, and only for a user holding
                    // WasherAdditionalNoteEdit.
                    if (!SelectedResult.NoteId.HasValue && AuthorizationService.HasPermission(PermissionEnum.WasherAdditionalNoteEdit))
                    {
                        return true;
                    }
                }
            }


            return false;
        }



        private bool CanViewContents()
        {

            if (SelectedResult != null)
            {
                // A null or zero PackQuantity disables the contents view; for example, 0 packs
                // gives false and 3 gives true.
                if (SelectedResult.PackQuantity.HasValue)
                {
                    if (SelectedResult.PackQuantity.Value > 0)
                    {
                        return true;
                    }
                }
            }

            return false;

        }
        private void ViewContents()
        {
            var parms = new UriQuery();
            // The selected row's Id goes to MachineContentsByCycleView as the "id" parameter, and
            // that view loads its packs for the id taken from this navigation.
            parms.Add("id", SelectedResult.Id.ToString());
            NavigateToView(RegionNames.PopupRegion, ViewNames.MachineContentsByCycleView, parms);
        }


        /// <summary>
        /// Initalize lookup values and date lables (date, departments).
        /// </summary>
        private void initAutoclaves()
        {
            // Defaults the range only when no start date is set; for example, a current regional
            // date of day 10 gives day 3 to day 10. InitViewData sets both dates first, so this
            // applies only when the start date has since been cleared.
            if (!Filter.FromDate.HasValue)
            {
                Filter.ToDate = GetCurrentDateInRegion();
                Filter.FromDate = Filter.ToDate.Value.AddDays(-7);
            }


            // The cycle list is limited to loaded, unloaded, rejected and in-progress states.
            // DispatchSearchRequest overwrites Status on the same Filter, so it is set again on
            // every load.
            IList<TrackedEntityStatusEnum> statuses = new List<TrackedEntityStatusEnum>();
            statuses.Add(TrackedEntityStatusEnum.AutoclaveLoaded);
            statuses.Add(TrackedEntityStatusEnum.AutoclaveUnloaded);
            statuses.Add(TrackedEntityStatusEnum.AutoclaveRejected);
            statuses.Add(TrackedEntityStatusEnum.AutoclaveInProgress);
            Filter.Status = statuses.ToArray();

            // Cycles are restricted to the user's default site location.
            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;


            // Cleared before the request, so the old list is not shown while the response is
            // pending.
            Autoclaves = new ObservableCollection<MachineCycleHistoryDTO>();



            // The whole Filter is sent, including any TrackingId set by an earlier cycle
            // selection.
            DataService.DispatchRequest<GetAllMachineCyclesRequest, MachineCyclesResponse>(new GetAllMachineCyclesRequest() { EntityFilter = Filter },
            response =>
            {
                Autoclaves = new ObservableCollection<MachineCycleHistoryDTO>(response.MachineCycleList);
            });


        }
        #endregion Private Methods

        #region MembersSupportingExportingProperties

        /// <summary>
        /// Gets the title of this view.
        /// </summary>
        public override string Title
        {
            get { return "Autoclave Cycles"; }
        }


        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// Only a return from a note popup opened here triggers a search; other back navigations
        /// leave the notes as they are.
        /// </summary>
        public override void OnNavigatedBackToView(NavigationContext navigationContext)
        {
            base.OnNavigatedBackToView(navigationContext);

            if (_addNote)
            {
                Search();
            }





        }

        protected void OnSelectedAutoclaveChanged()
        {
            RaisePropertyChanged(() => SelectedAutoclave);
            // Note rows of the previous cycle are dropped before the new search, and also when the
            // selection becomes null.
            Results = new ObservableCollection<MachineCycleNotesHistoryDTO>();


            if (SelectedAutoclave != null)
            {
                // Search in the base class ends in DispatchSearchRequest, which sends this
                // TrackingId to fetch the cycle's notes.
                Filter.TrackingId = SelectedAutoclave.Id;
                Search();
            }



        }

        /// <summary>
        /// Handles the search result changed event.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            // The four commands whose can-execute reads SelectedResult are re-evaluated here.
            base.OnSelectedResultChanged();
            _viewContentsCommand.RaiseCanExecuteChanged();
            _addAdditionalNotesCommand.RaiseCanExecuteChanged();
            _editNoteCommand.RaiseCanExecuteChanged();
            _viewImageCommand.RaiseCanExecuteChanged();


        }

        /// <summary>
        /// Handles initializing the data being used by the view.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            // Set through the properties so the bound date fields are notified; the start is seven
            // days before the current regional date.
            EndDate = GetCurrentDateInRegion();
            StartDate = EndDate.Value.AddDays(-7);
            // Cleared before initAutoclaves loads the cycles.
            _addNote = false;
            initAutoclaves();
        }



        /// <summary>
        /// Gets a flag to indicate if the initial search should be performed.
        /// </summary>
        public override bool PerformInitialSearch
        {
            // No notes search runs on open, since the filter has no cycle TrackingId until a cycle
            // is selected.
            get { return false; }
        }

        /// <summary>
        /// Gets a flag to indicate if the view should refresh when navigated back to.
        /// </summary>
        public override bool RefreshWhenNavigatedBackToView
        {
            // Back-navigation refresh is off; refreshing after a note popup is left to the
            // _addNote check.
            get { return false; }
        }

        /// <summary>
        /// Dispatches a service request to search.
        /// </summary>
        /// <param name="callback">The function to call after the request has been processed.</param>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<MachineCycleNotesHistoryDTO>> callback)
        {
            // A wider status list than initAutoclaves uses: it adds the autoclave and washer
            // additional note states and the alert state, so note entries appear with the cycle
            // events.
            IList<TrackedEntityStatusEnum> statuses = new List<TrackedEntityStatusEnum>();
            statuses.Add(TrackedEntityStatusEnum.AutoclaveLoaded);
            statuses.Add(TrackedEntityStatusEnum.AutoclaveUnloaded);
            statuses.Add(TrackedEntityStatusEnum.AutoclaveAdditionalNoAdd);
            statuses.Add(TrackedEntityStatusEnum.AutoclaveRejected);
            statuses.Add(TrackedEntityStatusEnum.AutoclaveInProgress);
            statuses.Add(TrackedEntityStatusEnum.AutoclaveAlert);
            statuses.Add(TrackedEntityStatusEnum.WasherAdditionalNoAdd);
            Filter.Status = statuses.ToArray();

            DataService.DispatchRequest<SearchMachineCycleNotesRequest, MachineCycleNoteSearchResponse>(new SearchMachineCycleNotesRequest()
                      { EntityFilter = Filter },
                       response =>
                       {
                           // _addNote is cleared only after the results are passed on, so a later
                           // back navigation without a note action does not search again.
                           callback(response);
                           _addNote = false;
                       });


        }
        #endregion MembersSupportingExportingProperties

    }
}
