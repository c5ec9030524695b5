/*
 * Drives a two-level washer cycle screen: a list of machine cycles within a date range, and the
 * notes history for whichever cycle is selected. initWashers loads the cycle list into Washers.
 * Picking a cycle through SelectedWasher puts its Id into the shared Filter and starts the base
 * class search, which ends in DispatchSearchRequest and fills Results with notes. The chosen note
 * row (SelectedResult) enables or disables the popup commands. Both requests send the same Filter
 * object, so each one rewrites Filter.Status with its own status list before dispatching.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Input;

using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;

using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Client.Infrastructure.Util;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Reflection.Emit;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// Exported through MEF under its interface; KeepAlive = false makes Prism drop the instance
    /// from the region on navigation away, so each visit starts from InitViewData again.
    /// </summary>
    [Export(typeof(IWasherCycleHistoryManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class WasherCycleHistoryManagementViewModel : SearchResultsViewModel<TrackingHistoryFilterDTO, MachineCycleNotesHistoryDTO>, IWasherCycleHistoryManagementViewModel
    {
        /// <summary>
        /// Backing list for Washers, the upper (cycle) list; the notes list lives in the base class
        /// Results.
        /// </summary>
        private ObservableCollection<MachineCycleHistoryDTO> _returnResults;


        private MachineCycleHistoryDTO _selectedWasher;

        private readonly DelegateCommand _addAdditionalNotesCommand;
        private readonly DelegateCommand _viewContentsCommand;
        private readonly DelegateCommand _editNoteCommand;
        private readonly DelegateCommand _refreshSummaryCommand;
        private readonly DelegateCommand _viewImageCommand;
        /// <summary>
        /// True while an add or edit note popup is open, so OnNavigatedBackToView knows to re-run
        /// the notes search; cleared in InitViewData and when a notes search returns.
        /// </summary>
        private bool _addNote;

        [ImportingConstructor]
        public WasherCycleHistoryManagementViewModel()
        {
            this._returnResults = new ObservableCollection<MachineCycleHistoryDTO>();
            this._addAdditionalNotesCommand = new DelegateCommand(this.AddAdditionalNotes, this.CanAddAdditionalNotes);
            this._viewContentsCommand = new DelegateCommand(this.ViewContents, this.CanViewContents);
            this._editNoteCommand = new DelegateCommand(this.EditNote, this.CanEditNote);
            // No CanExecute delegate is given, so refresh is always enabled; it reloads the cycle
            // list but leaves the current notes list in place.
            this._refreshSummaryCommand = new DelegateCommand(this.initWashers);
            this._viewImageCommand = new DelegateCommand(this.ViewImage, this.CanViewImage);
        }

        public ICommand AddAdditionalNotesCommand => _addAdditionalNotesCommand;

        public ICommand EditNoteCommand => _editNoteCommand;


        public ICommand ViewContentsCommand => _viewContentsCommand;

        public ICommand RefreshSummaryCommand => _refreshSummaryCommand;

        public ICommand ViewImageCommand => _viewImageCommand;


        /// <summary>
        /// Binds straight onto Filter.FromDate, so editing the date changes the next request
        /// without any copy step; the equality check avoids raising redundant change notifications.
        /// </summary>
        public DateTime? StartDate
        {
            get
            {
                return this.Filter.FromDate;
            }

            set
            {
                if (this.Filter.FromDate != value)
                {
                    this.Filter.FromDate = value;
                    this.RaisePropertyChanged(() => this.StartDate);
                }
            }
        }

        public DateTime? EndDate
        {
            get
            {
                return this.Filter.ToDate;
            }

            set
            {
                if (this.Filter.ToDate != value)
                {
                    this.Filter.ToDate = value;
                    this.RaisePropertyChanged(() => this.EndDate);
                }
            }
        }

        /// <summary>
        /// Each load replaces the whole collection rather than editing it, so the setter's
        /// notification is what makes the view rebind.
        /// </summary>
        public ObservableCollection<MachineCycleHistoryDTO> Washers
        {
            get
            {
                return _returnResults;
            }

            set
            {
                if (_returnResults != value)
                {
                    _returnResults = value;
                    RaisePropertyChanged(() => Washers);
                }
            }
        }

        /// <summary>
        /// The setter skips same-value assignments, so re-selecting the current cycle does not
        /// trigger another notes search.
        /// </summary>
        public MachineCycleHistoryDTO SelectedWasher
        {
            get
            {
                return _selectedWasher;
            }

            set
            {
                if (_selectedWasher != value)
                {
                    _selectedWasher = value;
                    this.OnSelectedWasherChanged();
                }
            }
        }

        /// <summary>
        /// Enabled only when the selected note row reports an attached printout; a null
        /// HasPrintoutFile counts as false.
        /// </summary>
        private bool CanViewImage()
        {
            if (this.SelectedResult != null && this.SelectedResult.HasPrintoutFile == true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Images open in the popup image viewer using the image id and a MachineCycle source tag;
        /// any other printout type is fetched and opened as a document instead.
        /// </summary>
        private void ViewImage()
        {
            if (this.SelectedResult.PrintoutFileType == ImageAndDocumentTypeEnum.Image)
            {
                UriQuery query = new UriQuery();
                query.Add("id", this.SelectedResult.CycleMachineImageId.ToString());
                query.Add("FromFunction", MediaSourceEnum.MachineCycle.ToString());
                this.NavigateToView("PopupRegion", "ImageViewerView", query);
            }
            else
            {
                GetCycleDocument();
            }
        }

        /// <summary>
        /// Does nothing when the row has no CycleMachineImageId. On success the returned file
        /// stream and name go to DocumentHelper; otherwise the user sees the server's failure
        /// reason, or a default message when none is given.
        /// </summary>
        private void GetCycleDocument()
        {
            try
            {
                if (this.SelectedResult.CycleMachineImageId.HasValue == true)
                {
                    DataService.DispatchRequest<GetMediaFileForEntityRequest, MediaFileResponse>
                    (
                        new GetMediaFileForEntityRequest
                        {
                            EntityId = this.SelectedResult.CycleMachineImageId.Value,
                            MediaType = MediaSourceEnum.MachineCycle,
                        },
                        response =>
                        {
                            if (response.IsSuccess == true && response.Entity != null)
                            {
                                Infrastructure.Util.DocumentHelper.OpenDocument(response.Entity.FileStream, response.Entity.FileName);
                            }
                            else
                            {
                                string reason = "Document not found";
                                if (string.IsNullOrEmpty(response.FailureReason) == false)
                                {
                                    reason = response.FailureReason;
                                }

                                this.RaiseNotificationRequest("No Associated Document", reason);
                            }
                        });
                }
            }
            catch (Exception ex)
            {
                // Exceptions raised while building or dispatching the request are reported in the
                // same notification as a missing document.
                this.RaiseNotificationRequest("No Associated Document", ex.Message);
            }
        }



        /// <summary>
        /// Sets _addNote before navigating so the return trip from the popup refreshes the notes.
        /// IsNoteEdit is set on the same object handed to the popup, telling it to add rather than
        /// edit.
        /// </summary>
        private void AddAdditionalNotes()
        {
            _addNote = true;

            SelectedResult.IsNoteEdit = false;
            this.NavigateToView("PopupRegion", "WasherAdditionalNoteHistoryAddEditView", null, this.SelectedResult);
        }

        private bool CanAddAdditionalNotes()
        {
            if (this.SelectedResult != null
                && this.AuthorizationService.HasPermission(PermissionEnum.AddCycleOrWasherNote) == true)
            {
                return true;
            }

            return false;
        }

        private void EditNote()
        {
            _addNote = true;

            SelectedResult.IsNoteEdit = true;
            this.NavigateToView("PopupRegion", "WasherAdditionalNoteHistoryAddEditView", null, this.SelectedResult);
        }

        /// <summary>
        /// Editing is allowed only for rows linked to an additional tracking history entry
        /// (non-empty id) that have no NoteId, and only with the edit permission; rows that carry a
        /// NoteId cannot be edited here.
        /// </summary>
        private bool CanEditNote()
        {
            if (this.SelectedResult != null
                && this.SelectedResult.AdditionalTrackingHistoryId != Guid.Empty
                && this.SelectedResult.NoteId.HasValue == false
                && this.AuthorizationService.HasPermission(PermissionEnum.EditMachineCycleAdditionalNote) == true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Requires a positive PackQuantity; a null or zero quantity keeps the contents popup
        /// disabled.
        /// </summary>
        private bool CanViewContents()
        {
            if (this.SelectedResult != null)
            {
                if (this.SelectedResult.PackQuantity != null)
                {
                    if (this.SelectedResult.PackQuantity.Value > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Passes the note row's Id as the query id for the contents view.
        /// </summary>
        private void ViewContents()
        {
            UriQuery query = new UriQuery();
            query.Add("id", SelectedResult.Id.ToString());
            this.NavigateToView("PopupRegion", "MachineContentsByCycleView", query);
        }


        /// <summary>
        /// Loads the cycle list for the user's default site. If no start date is set it falls back
        /// to a window ending today in the region, with the start seven days earlier.
        /// </summary>
        private void initWashers()
        {
            if (this.Filter.FromDate == null)
            {
                this.Filter.ToDate = this.GetCurrentDateInRegion();
                this.Filter.FromDate = Filter.ToDate.Value.AddDays(-7);
            }

            // The cycle list uses four statuses, narrower than the seven used for the notes
            // search; because Filter is shared, this assignment has to happen on every load.
            IList<TrackedEntityStatusEnum> tempStatus = new List<TrackedEntityStatusEnum>();

            tempStatus.Add(TrackedEntityStatusEnum.PackLoadedInMachine);
            tempStatus.Add(TrackedEntityStatusEnum.UnloadingComplete);
            tempStatus.Add(TrackedEntityStatusEnum.MachineCycleCompleted);
            tempStatus.Add(TrackedEntityStatusEnum.DishPackCompletedTestIndicator);

            this.Filter.Status = tempStatus.ToArray();

            this.Filter.SiteLocationId = this.AuthorizationService.DefaultSiteLocationId;

            // Clearing the list before dispatching means stale cycles are not shown while the
            // request is pending.
            this.Washers = new ObservableCollection<MachineCycleHistoryDTO>();
            DataService.DispatchRequest<GetAllMachineCyclesRequest, MachineCyclesResponse>(new GetAllMachineCyclesRequest()
            {
                EntityFilter = this.Filter
            },
            (response) =>
            {
                // Replaces the list with whatever the response returns; response.MachineCycleList
                // is used without any success check.
                this.Washers = new ObservableCollection<MachineCycleHistoryDTO>(response.MachineCycleList);
            });

        }


        #region Base class overrides
        public override string Title
        {
            get { return "Washer Cycles"; }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// The base refresh is switched off by RefreshWhenNavigatedBackToView, so the notes are
        /// searched again only after an add or edit popup set _addNote.
        /// </summary>
        public override void OnNavigatedBackToView(NavigationContext navigationContext)
        {
            base.OnNavigatedBackToView(navigationContext);
            if (_addNote)
            {
                Search();
            }
        }
        #endregion

        #region SearchResultsViewModel overrides

        /// <summary>
        /// This method is called when the selected washer cycle is changed
        /// It clears the notes and searches for the notes of the selected cycle
        /// </summary>
        protected void OnSelectedWasherChanged()
        {
            // Raised here rather than in the setter, so the view sees the new selection before the
            // notes reload starts.
            this.RaisePropertyChanged(() => this.SelectedWasher);
            // Emptying Results first keeps the previous cycle's notes from showing. When the
            // selection becomes null, no search runs and the list stays empty.
            Results = new ObservableCollection<MachineCycleNotesHistoryDTO>();

            if (SelectedWasher != null)
            {
                // Scopes the notes search to the selected cycle; this TrackingId stays in the
                // shared Filter afterwards.
                Filter.TrackingId = SelectedWasher.Id;
                this.Search();
            }
        }

        /// <summary>
        /// Prism DelegateCommands do not requery on their own, so every command whose CanExecute
        /// reads SelectedResult is re-evaluated here.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            _viewContentsCommand.RaiseCanExecuteChanged();
            _addAdditionalNotesCommand.RaiseCanExecuteChanged();
            _editNoteCommand.RaiseCanExecuteChanged();
            _viewImageCommand.RaiseCanExecuteChanged();
        }



        #endregion

        /// <summary>
        /// Sets both dates through their properties, so the date pickers are notified, before
        /// loading cycles. initWashers then keeps these dates because FromDate is no longer null.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            EndDate = this.GetCurrentDateInRegion();
            StartDate = EndDate.Value.AddDays(-7);

            _addNote = false;
            initWashers();
        }

        /// <summary>
        /// The notes search must wait until a cycle is selected, because it depends on
        /// Filter.TrackingId.
        /// </summary>
        public override bool PerformInitialSearch
        {
            get { return false; }
        }

        public override bool RefreshWhenNavigatedBackToView
        {
            get { return false; }
        }

        /// <summary>
        /// Replaces the status list with the seven statuses that note history may carry, adding PQC
        /// failures and manual changes to the cycle statuses, then sends the search. The base class
        /// receives the response through callback.
        /// </summary>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<MachineCycleNotesHistoryDTO>> callback)
        {
            IList<TrackedEntityStatusEnum> tempStatus = new List<TrackedEntityStatusEnum>();

            tempStatus.Add(TrackedEntityStatusEnum.PackLoadedInMachine);
            tempStatus.Add(TrackedEntityStatusEnum.UnloadingComplete);
            tempStatus.Add(TrackedEntityStatusEnum.PQCInspectionFailure);
            tempStatus.Add(TrackedEntityStatusEnum.MachineCycleCompleted);
            tempStatus.Add(TrackedEntityStatusEnum.DishPackCompletedTestIndicator);
            tempStatus.Add(TrackedEntityStatusEnum.ModifiedManually);
            tempStatus.Add(TrackedEntityStatusEnum.UnloadingInProgressAndDataChanged);

            this.Filter.Status = tempStatus.ToArray();

            DataService.DispatchRequest<SearchMachineCycleNotesRequest, MachineCycleNoteSearchResponse>(
                new SearchMachineCycleNotesRequest()
                {
                    EntityFilter = this.Filter
                },
                response =>
                {
                    callback.Invoke(response);
                    // Cleared only after the callback has run, so a pending refresh triggered by
                    // the popup is considered done once its results are handed back.
                    _addNote = false;
                });
        }
    }
}
