/*
 * Drives a scope pack search screen in which quick-find text and two toggles feed a shared Filter.
 * LocateRecordCommand moves the search back to page 1 when any criterion has changed since the
 * last locate, then calls Search. The search is sent through DispatchSearchRequest, which rebuilds
 * the status, scope, trackable and site parts of the Filter before each request. After a response
 * arrives, an empty result raises a notice and a single result is selected automatically.
 * Selecting a pack, whether by command, by double click or automatically, goes back and opens
 * ScopeCheckView in PopupRegion with the pack's id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using SyvaVan.Client.Infrastructure.Services;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using PackResultDTO = SyvaVan.Common.TransferObjects.Inventory.PackHeaderDTO;
using PackFilterDTO = SyvaVan.Common.TransferObjects.Inventory.PackFilterDTO;
using PackSearchRequest = SyvaVan.Common.Requests.Inventory.SearchPackRequest;
using PackSearchResponse = SyvaVan.Common.Responses.Inventory.PackSearchResponse;
using Microsoft.Practices.Prism;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// View Model for the screen that allows the user to search for a pack record.
    /// </summary>
    [Export(typeof(IScopeCheckSearchViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ScopeCheckSearchViewModel : SearchResultsViewModel<PackFilterDTO, PackResultDTO>, IScopeCheckSearchViewModel
    {
        #region Data

        /// <summary>
        /// Bound as SelectPackCommand; enabled only while SelectedResult is set, and re-checked in
        /// OnSelectedResultChanged.
        /// </summary>
        private DelegateCommand _selectPackCommand;

        /// <summary>
        /// Bound as LocateRecordCommand; its enabled state depends on the length of
        /// Filter.QuickFind, so each search setter raises CanExecuteChanged on it.
        /// </summary>
        private DelegateCommand _locateRecordCommand;

        /// <summary>
        /// A separate command with the same delegates as _selectPackCommand, so a double click
        /// follows the same guard and path as the select button.
        /// </summary>
        private readonly DelegateCommand _doubleClickCommand;

        /// <summary>
        /// Read by SetFilter to decide Filter.IsTrackable; not written into the Filter until a
        /// search is dispatched.
        /// </summary>
        private bool _excludeNvalnenixable;

        /// <summary>
        /// Read by SetFilter to decide whether Filter.ProcessingSiteIds is cleared or limited to
        /// the default site.
        /// </summary>
        private bool _searchAllSites;

        /// <summary>
        /// Set by any search setter and cleared by LocateRecCommand, so a changed query starts
        /// again on page 1 while paging an unchanged query keeps its page.
        /// </summary>
        private bool _resetSearchToFirstPage;

        #endregion Data

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ScopeCheckSearchViewModel"/> class.
        /// </summary>
        [ImportingConstructor]
        public ScopeCheckSearchViewModel()
        {
            _selectPackCommand = new DelegateCommand(SelectPack, CanSelectPack);
            _locateRecordCommand = new DelegateCommand(LocateRecCommand, CanLocateRecord);
            // Built from the same methods as _selectPackCommand, so both commands must be
            // refreshed together when the selection changes.
            _doubleClickCommand = new DelegateCommand(SelectPack, CanSelectPack);
        }
        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the select pack command.
        /// </summary>
        /// <value>The select pack command.</value>
        public System.Windows.Input.ICommand SelectPackCommand
        {
            get { return _selectPackCommand; }
        }
        /// <summary>
        /// Gets the locate record command.
        /// </summary>
        /// <value>The locate record command.</value>
        public System.Windows.Input.ICommand LocateRecordCommand
        {
            get { return _locateRecordCommand; }
        }

        /// <summary>
        /// Gets the mouse double click command.
        /// </summary>
        /// <value>The mouse double click command.</value>
        public System.Windows.Input.ICommand DoubleClickCommand
        {
            get { return _doubleClickCommand; }
        }

        public override string Title
	{
	    get { return "Search Results"; }
	}

	public bool IsMultiSite
	{
	    // Passes through the authorization service value, so the view can show the all-sites
	    // option only where it applies.
	    get { return this.AuthorizationService.IsMultiSite; }
	}

	#region SearchProperties
	/// <summary>
        /// Gets or sets the search text.
        /// </summary>
        /// <value>The search text.</value>
        public string SearchText
        {
            get
            {
                // Stored directly on the Filter rather than in a field, so the text typed is
                // exactly what the next request sends as QuickFind.
                return Filter.QuickFind;
            }
            set
            {
                if (Filter.QuickFind != value)
                {
                    Filter.QuickFind = value;
                    RaisePropertyChanged(() => SearchText);
                    // Re-evaluates CanLocateRecord, which needs at least two characters of
                    // QuickFind.
                    _locateRecordCommand.RaiseCanExecuteChanged();
                    _resetSearchToFirstPage = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether non-trackable packs are excluded from the search.
        /// </summary>
        /// <value><c>true</c> to search trackable packs only.</value>
        public bool ExcludeNvalneNixable
        {
            get { return _excludeNvalnenixable; }
            set
            {
                if (_excludeNvalnenixable != value)
                {
                    _excludeNvalnenixable = value;
                    RaisePropertyChanged(() => ExcludeNvalneNixable);
                    _locateRecordCommand.RaiseCanExecuteChanged();
                    _resetSearchToFirstPage = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the SearchByAllSites property.
        /// </summary>
        /// <value><c>true</c> to search all sites.</value>
        public bool SearchAllSites
        {
            get { return _searchAllSites; }
            set
            {
                if (_searchAllSites != value)
                {
                    _searchAllSites = value;
                    RaisePropertyChanged(() => SearchAllSites);
                    _locateRecordCommand.RaiseCanExecuteChanged();
                    _resetSearchToFirstPage = true;
                }
            }
        }
        #endregion SearchProperties

        #endregion Properties

        #region Commands

        private bool CanSelectPack()
        {
            return SelectedResult != null;
        }

        private void SelectPack()
        {
            if (!CanSelectPack())
            {
                throw new InvalidOperationException();
            }

	    GoBack();
            var paramList = new UriQuery();
            paramList.Add("id", SelectedResult.Id.ToString());

            NavigateToView("PopupRegion", "ScopeCheckView", paramList);
        }

        private bool CanLocateRecord()
        {
	    // Requires a non-null Filter and at least two characters; for example "A" leaves the
	    // command disabled while "AB" enables it, and null text also disables it.
	    if (Filter != null && Filter.QuickFind != null
                && Filter.QuickFind.Length > 1)
            {
                return true;
            }
	    else
	    {
	        return false;
	    }
        }

        private void LocateRecCommand()
        {
            if (!CanLocateRecord()) { throw new InvalidOperationException(); }
            // For example, on page 3 with unchanged text, locating searches page 3 again; after
            // editing the text, PageNumber is first set back to 1 and the view is told of the
            // change.
            if (_resetSearchToFirstPage)
            {
                Filter.PageNumber = 1;
                RaisePropertyChanged(() => PageNumber);
                _resetSearchToFirstPage = false;
            }
            // Throws InvalidOperationException when the guard fails, so a locate is never run with
            // fewer than two characters of QuickFind.
            Search();
        }
        #endregion Commands

        #region ViewFromViewModelCalls

        /// <summary>
        /// Rebuilds the full status list on every dispatch, so a change to either setting takes
        /// effect on the next search without reopening the screen.
        /// </summary>
        private void SetFilter()
        {
	    var pksToInclude = new List<TrackedEntityStatusEnum>();
	    pksToInclude.Add(TrackedEntityStatusEnum.InSteamer);
	    pksToInclude.Add(TrackedEntityStatusEnum.InWasher);
	    pksToInclude.Add(TrackedEntityStatusEnum.InElutriator);
	    pksToInclude.Add(TrackedEntityStatusEnum.InSonicGenerator);
	    pksToInclude.Add(TrackedEntityStatusEnum.InChemicalCleaner);
	    pksToInclude.Add(TrackedEntityStatusEnum.InEnzymePreSoak);
	    pksToInclude.Add(TrackedEntityStatusEnum.InRinser);
	    pksToInclude.Add(TrackedEntityStatusEnum.InColdWasher);
	    pksToInclude.Add(TrackedEntityStatusEnum.QuarantineRecalled);
	    pksToInclude.Add(TrackedEntityStatusEnum.Cleaned);
	    pksToInclude.Add(TrackedEntityStatusEnum.CleanWrapped);
	    pksToInclude.Add(TrackedEntityStatusEnum.CleanLocationAssigned);
	    pksToInclude.Add(TrackedEntityStatusEnum.Stored);
	    pksToInclude.Add(TrackedEntityStatusEnum.StoredNonCompliant);
	    pksToInclude.Add(TrackedEntityStatusEnum.Staged);
	    pksToInclude.Add(TrackedEntityStatusEnum.StagedNonCompliant);
	    pksToInclude.Add(TrackedEntityStatusEnum.Sterilized);
	    pksToInclude.Add(TrackedEntityStatusEnum.SterilizedLoad);
	    pksToInclude.Add(TrackedEntityStatusEnum.ImplantLoad);
	    pksToInclude.Add(TrackedEntityStatusEnum.SterilizationQuarantineLoad);
	    pksToInclude.Add(TrackedEntityStatusEnum.TestPackGood);
	    pksToInclude.Add(TrackedEntityStatusEnum.TestPackFailed);
	    pksToInclude.Add(TrackedEntityStatusEnum.SterilizationFailed);
	    pksToInclude.Add(TrackedEntityStatusEnum.Allocated);
	    pksToInclude.Add(TrackedEntityStatusEnum.AllocatedNonConformance);
	    pksToInclude.Add(TrackedEntityStatusEnum.Issued);
	    pksToInclude.Add(TrackedEntityStatusEnum.Recalled);
	    pksToInclude.Add(TrackedEntityStatusEnum.Loaned);
            pksToInclude.Add(TrackedEntityStatusEnum.Dirty);
            pksToInclude.Add(TrackedEntityStatusEnum.Packed);
            pksToInclude.Add(TrackedEntityStatusEnum.Returned);
            pksToInclude.Add(TrackedEntityStatusEnum.Assembled);
            pksToInclude.Add(TrackedEntityStatusEnum.Received);
            pksToInclude.Add(TrackedEntityStatusEnum.Sorted);
            pksToInclude.Add(TrackedEntityStatusEnum.InDecontamination);
            pksToInclude.Add(TrackedEntityStatusEnum.Decontaminated);
            pksToInclude.Add(TrackedEntityStatusEnum.Inspected);
            pksToInclude.Add(TrackedEntityStatusEnum.ScopeDried);
            pksToInclude.Add(TrackedEntityStatusEnum.QualityChecked);
            pksToInclude.Add(TrackedEntityStatusEnum.MajorAssemblyCheck);

            // These statuses are added only while this boolean setting is on; otherwise the search
            // is limited to the fixed list above.
            if (SettingService.GetBooleanSetting(SettingEnum.ToggleBU))
            {
                pksToInclude.Add(TrackedEntityStatusEnum.InBatch);
                pksToInclude.Add(TrackedEntityStatusEnum.BatchReady);
                pksToInclude.Add(TrackedEntityStatusEnum.BatchAttached);
                pksToInclude.Add(TrackedEntityStatusEnum.Arrested);
                pksToInclude.Add(TrackedEntityStatusEnum.Activated);
                pksToInclude.Add(TrackedEntityStatusEnum.EIRLoad);
                pksToInclude.Add(TrackedEntityStatusEnum.EIRGood);
                pksToInclude.Add(TrackedEntityStatusEnum.EIRFailed);
                pksToInclude.Add(TrackedEntityStatusEnum.EIRExpired);
                pksToInclude.Add(TrackedEntityStatusEnum.BMTCheck);
                pksToInclude.Add(TrackedEntityStatusEnum.CompletedCycle);
                pksToInclude.Add(TrackedEntityStatusEnum.ChallengeTest);
                pksToInclude.Add(TrackedEntityStatusEnum.Routine);
                pksToInclude.Add(TrackedEntityStatusEnum.CoolFailed);
                pksToInclude.Add(TrackedEntityStatusEnum.UnAllocated);
                pksToInclude.Add(TrackedEntityStatusEnum.BatchMonitoring);
                pksToInclude.Add(TrackedEntityStatusEnum.EIRRejected);
                pksToInclude.Add(TrackedEntityStatusEnum.EIRRejectedRecall);
                pksToInclude.Add(TrackedEntityStatusEnum.EIRUnprocessed);
                pksToInclude.Add(TrackedEntityStatusEnum.EIRUnprocessedRecall);
                pksToInclude.Add(TrackedEntityStatusEnum.ChallengeBIGood);
                pksToInclude.Add(TrackedEntityStatusEnum.ChallengeBIFailed);
                pksToInclude.Add(TrackedEntityStatusEnum.BatchClosed);
                pksToInclude.Add(TrackedEntityStatusEnum.BatchReleased);
                pksToInclude.Add(TrackedEntityStatusEnum.BatchQuarantine);
                pksToInclude.Add(TrackedEntityStatusEnum.EIRPending);
                pksToInclude.Add(TrackedEntityStatusEnum.EIRAccepted);
                pksToInclude.Add(TrackedEntityStatusEnum.ChallengeBIPending);
                pksToInclude.Add(TrackedEntityStatusEnum.BICheck);
                pksToInclude.Add(TrackedEntityStatusEnum.CoolPassed);
            }

            // A further optional group, also read at dispatch time and independent of the previous
            // setting, so both, either or neither group may be added.
            if (SettingService.GetBooleanSetting(SettingEnum.GasPlasmaContamination))
            {
                pksToInclude.Add(TrackedEntityStatusEnum.Match);
                pksToInclude.Add(TrackedEntityStatusEnum.Mismatch);
                pksToInclude.Add(TrackedEntityStatusEnum.PackageIdLabelled);
                pksToInclude.Add(TrackedEntityStatusEnum.PackageReady);
                pksToInclude.Add(TrackedEntityStatusEnum.InsideSteriliserLoading);
                pksToInclude.Add(TrackedEntityStatusEnum.SterileBarrierSystemInProgress);
                pksToInclude.Add(TrackedEntityStatusEnum.ChemWellInProgress);
                pksToInclude.Add(TrackedEntityStatusEnum.BISensorPlaced);
                pksToInclude.Add(TrackedEntityStatusEnum.Attached);
                pksToInclude.Add(TrackedEntityStatusEnum.LoadControlCompliant);
                pksToInclude.Add(TrackedEntityStatusEnum.LoadControlNonCompliant);
                pksToInclude.Add(TrackedEntityStatusEnum.OutsideSteriliserUnloading);
                pksToInclude.Add(TrackedEntityStatusEnum.ResourceReleased);
                pksToInclude.Add(TrackedEntityStatusEnum.WaitingForResource);
                pksToInclude.Add(TrackedEntityStatusEnum.CapturingBIData);
                pksToInclude.Add(TrackedEntityStatusEnum.SteriliserInProgress);
                pksToInclude.Add(TrackedEntityStatusEnum.SteriliserUnloaded);
            }

            // ToList hands the Filter its own new list, separate from the local one.
            Filter.PackStatusToInclude = pksToInclude.ToList();

            // Every search from this screen is limited to scopes, whatever the toggles hold.
            Filter.IsScopeOnly = true;
            if (_excludeNvalnenixable)
            {
                Filter.IsTrackable = true;
            }
            else
            {
                // Set to null rather than false when the toggle is off, so the trackable field is
                // left unset instead of asking for a false value.
                Filter.IsTrackable = null;
            }

            if (_searchAllSites)
            {
                // With all sites chosen the site list is cleared; otherwise it holds just one id,
                // the user's default site location.
                Filter.ProcessingSiteIds = null;
            }
            else
            {
                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            }
        }


        /// <summary>
        /// Initializes the data within the ViewModel.
        /// </summary>
        protected override void InitViewData()
        {
            // Writes the fields directly rather than through the setters, so reopening does not
            // set _resetSearchToFirstPage or touch the commands, and the view is notified by hand
            // below.
            _excludeNvalnenixable = false;
            _searchAllSites = false;
            RaisePropertyChanged(() => ExcludeNvalneNixable);
            RaisePropertyChanged(() => SearchAllSites);
            base.InitViewData();
        }


        /// <summary>
        /// Gets a value indicating whether [perform initial search].
        /// </summary>
        /// <value><c>true</c> if [perform initial search]; otherwise, <c>false</c>.</value>
        public override bool PerformInitialSearch
        {
            // Fixed at false; in this class a search is started through LocateRecordCommand.
            get { return false; }
        }

        /// <summary>
        /// Dispatches the search request.
        /// </summary>
        /// <param name="callback">The callback.</param>
        protected override void DispatchSearchRequest(Action<Common.Responses.SearchEntityResponse<PackResultDTO>> callback)
        {
            // SetFilter runs first so the request carries the current toggles, site choice and
            // status list.
            SetFilter();
            DataService.DispatchRequest<PackSearchRequest, PackSearchResponse>(new PackSearchRequest { EntityFilter = Filter },
                                                                               response =>
                                                                               {
                                                                                   // The base callback runs before the two checks
                                                                                   // below, so they read Results after this response
                                                                                   // has been passed on.
                                                                                   callback(response);
										NoSearchResultMsg();
                                                                                   SingleResultProcess();
                                                                               });
        }

	private void NoSearchResultMsg()
	{
	    // Treats a null Results the same as an empty one, and quotes the QuickFind text that found
	    // nothing.
	    if (Results == null || Results.Count == 0)
	    {
	        RaiseNotificationRequest("Search", string.Format("The search of '{0}' could not find any scopes at the correct position", Filter.QuickFind));
	    }
	}
	private void SingleResultProcess()
	{
	    // Exactly one match is selected and opened at once; zero or two or more matches leave the
	    // choice to the user.
	    if (Results != null && Results.Count == 1)
	    {
	        SelectedResult = Results.First();
	        // SelectedResult was set on the line before, so the guard in SelectPack passes here.
	        SelectPack();
	    }
	}

        /// <summary>
        /// Called when [selected result changed].
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            // After the base handling, both select commands re-check CanSelectPack against the new
            // selection.
            base.OnSelectedResultChanged();

            _selectPackCommand.RaiseCanExecuteChanged();
            _doubleClickCommand.RaiseCanExecuteChanged();
        }

        #endregion ViewFromViewModelCalls
    }
}
