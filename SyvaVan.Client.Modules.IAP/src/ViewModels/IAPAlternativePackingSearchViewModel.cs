/*
 * Lets the user find scopes by quick-find text, then either start an alternative packing process
 * for a chosen scope or hand a scope that is already packing on to the finishing popup.
 * OnNavigatedToView sets the packing method (Typhoon or NotUsed) from the navigation context, and
 * SetFilter, OnPackScanned and EndAlternativePacking all branch on it. A search dispatches a pack
 * request with a filter rebuilt each time from the method, the two toggles and the site settings.
 * When exactly one result comes back it is selected and handled at once. Starting a pack goes
 * scan, then confirmation dialog, then save, then go back and print the label.
 */
namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Input;
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Regions;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Client.Modules.IAP.Services;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.IAP;
    using SyvaVan.Common.Requests.Inventory;
    using SyvaVan.Common.Responses.IAP;
    using SyvaVan.Common.Responses.Inventory;
    using SyvaVan.Common.Responses.Report;
    using SyvaVan.Common.TransferObjects.Admin;
    using SyvaVan.Common.TransferObjects.Inventory;
    using SyvaVan.Common.TransferObjects.Report;
    using SyvaVan.Common.Validation;

    /// <summary>
    /// The view model for the IAP Alternative Packing Search screen.
    /// </summary>
    [Export(typeof(IIAPAlternativePackingSearchViewModel))]
    [RegionMemberLifetimeAttribute(KeepAlive = false)]
    public sealed class IAPAlternativePackingSearchViewModel : SearchResultsViewModel<PackFilterDTO, PackHeaderDTO>, IIAPAlternativePackingSearchViewModel
    {
        #region Fields

        /// <summary>
        /// The select pack command.
        /// </summary>
        DelegateCommand _selectPackCommand;

        /// <summary>
        /// The locate record command.
        /// </summary>
        DelegateCommand _locateRecordCommand;

        /// <summary>
        /// Built in the constructor with the same handlers as the select pack command, so a double
        /// click and the button behave alike.
        /// </summary>
        readonly DelegateCommand _doubleClickCommand;

        /// <summary>
        /// The search all sites.
        /// </summary>
        bool _searchAllSites;

        /// <summary>
        /// The search scope packing only.
        /// </summary>
        bool _scopePackingOnly;

        #region Search behaviour...


        /// <summary>
        /// Flag to indicate user is entering a NEW query to reset the search to first page
        /// </summary>
        bool _resetSearchToFirstPage;
        /// <summary>
        /// Only NotUsed or Typhoon are assigned here, in OnNavigatedToView, and the value stays
        /// fixed until the next navigation. NotUsed means the vacuum flow, whose dry or wet choice
        /// is made later and passed straight to SaveStartProcess rather than stored here.
        /// </summary>
        private AlternativePackingMethodEnum _alternativePackingMethod;

        #endregion

        #endregion

        #region MEF Injected Dependencies

        /// <summary>
        /// Supplied by MEF after construction and used only in OnSaved to print the label data
        /// returned by the start request.
        /// </summary>
        [Import]
        public IIAPPrintService IAPPrintService { get; set; }

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="IAPAlternativePackingSearchViewModel" /> class.
        /// </summary>
        [ImportingConstructor]
        public IAPAlternativePackingSearchViewModel()
        {
			// Enabled only while a result is selected; OnSelectedResultChanged refreshes it.
			this._selectPackCommand = new DelegateCommand(SelectPack, this.CanSelectPack);
            // Enabled once the quick-find text has at least two characters; each search input
            // setter refreshes it.
            this._locateRecordCommand = new DelegateCommand(LocateRecCommand, this.CanLocateRecord);
            // Shares SelectPackCommand's can-execute check, so a double click with nothing
            // selected does nothing.
            this._doubleClickCommand = new DelegateCommand(this.SelectPack, this.CanSelectPack);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the title.
        /// </summary>
        public override string Title
        {
            get { return "Search Results"; }
        }

        /// <summary>
        /// Gets the select pack command.
        /// </summary>
        public ICommand SelectPackCommand
        {
            get { return this._selectPackCommand; }
        }

        /// <summary>
        /// Gets the locate record command.
        /// </summary>
        public ICommand LocateRecordCommand
        {
            get { return this._locateRecordCommand; }
        }

        /// <summary>
        /// The generic handler for a double click.
        /// </summary>
        public ICommand DoubleClickCommand
        {
            get { return this._doubleClickCommand; }
        }

        /// <summary>
        /// Gets a value indicating whether this authorization service is multi-site.
        /// </summary>
        /// <value><c>true</c> if this instance is multi-site; otherwise, <c>false</c>.</value>
        public bool IsMultiSite
        {
            // Read from the authorization service on every get, with no value stored here.
            get { return this.AuthorizationService.IsMultiSite; }
        }

        /// <summary>
        /// Gets or sets the search text.
        /// </summary>
        /// <value>The search text.</value>
        public string SearchText
        {
            // The text lives in the filter itself, so the filter that is sent and CanLocateRecord
            // both see the latest value without copying.
            get { return this.Filter.QuickFind;}

            set
            {
                // Setting the same text again does nothing, so it neither raises events nor resets
                // paging.
                if (this.Filter.QuickFind != value)
                {
                    this.Filter.QuickFind = value;
                    this.RaisePropertyChanged(() => this.SearchText);
                    // The locate command's can-execute depends on the text length, so the button
                    // must re-check it after each change.
                    this._locateRecordCommand.RaiseCanExecuteChanged();

                    // user is entering a new search
                    this._resetSearchToFirstPage = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [search all sites].
        /// </summary>
        /// <value><c>true</c> if [search all sites]; otherwise, <c>false</c>.</value>
        public bool SearchAllSites
        {
            get
            {
                return this._searchAllSites;
            }

            set
            {
                // Only read by SetFilter when a search is dispatched; a change flags the next
                // locate to restart at page 1.
                if (this._searchAllSites != value)
                {
                    this._searchAllSites = value;
                    this.RaisePropertyChanged(() => this.SearchAllSites);
                    this._locateRecordCommand.RaiseCanExecuteChanged();

                    // user is entering a new search
                    this._resetSearchToFirstPage = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [search scope packing only].
        /// </summary>
        /// <value><c>true</c> if [search scope packing only]; otherwise, <c>false</c>.</value>
        public bool ScopePackingOnly
        {
            get
            {
                return this._scopePackingOnly;
            }

            set
            {
                // Read by SetFilter: true keeps only the current packing status, false adds the
                // wider status lists.
                if (this._scopePackingOnly != value)
                {
                    this._scopePackingOnly = value;
                    this.RaisePropertyChanged(() => this.ScopePackingOnly);
                    this._locateRecordCommand.RaiseCanExecuteChanged();

                    // user is entering a new search
                    this._resetSearchToFirstPage = true;
                }
            }
        }

        #endregion

        #region Upper Pane Command Methods

        /// <summary>
        /// Determines whether this instance can select pack.
        /// </summary>
        /// <returns><c>true</c> if this instance can select pack; otherwise, <c>false</c>.</returns>
        private bool CanSelectPack()
        {
            // SelectedResult is the only condition; the scope's status is checked later in
            // SelectPack.
            return this.SelectedResult != null;
        }

        /// <summary>
        /// Selects the pack.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Page is in invalid state</exception>
        private void SelectPack()
        {
            // Guards direct calls such as the one in SingleResultProcess, which sets
            // SelectedResult first so this passes.
            if (!this.CanSelectPack())
            {
                throw new InvalidOperationException();
            }

            // A scope already in Packing or TyphoonPacking gets its packing finished; any other
            // status starts a new process.
            var selectedScopeStatus = this.SelectedResult.Status;
            if (selectedScopeStatus == TrackedEntityStatusEnum.Packing ||
                selectedScopeStatus == TrackedEntityStatusEnum.TyphoonPacking)
            {
                this.EndAlternativePacking();
            }
            else
            {
                // The scope's unique code is sent as a lookup code, as if it had been scanned.
                this.ScanPackOnStart(this.SelectedResult.UniqueCode);
            }
        }

        private void ScanPackOnStart(string scannedCode)
        {
            // Asks the server to validate the scope for alternative scope packing before anything
            // is saved.
            var request = new GetPackForIAPRequest
            {
                ScanRequest = new ScanRequestDTO
                {
                    ScannedCode = scannedCode,
                    IsLookupCode = true
                },
                IsAlternativeScopePacking = true
            };

            // Asynchronous; OnPackScanned runs when the response arrives, using only its
            // ScanPackResult.
            this.DataService.DispatchRequest<GetPackForIAPRequest, IAPScanPackResponse>(
                request, response => this.OnPackScanned(response.ScanPackResult));
        }

        void OnPackScanned(ScanPackIAPDTO result)
        {
            // Warnings proceed exactly like successes; any other status falls through with no
            // action and no message.
            switch (result.Status)
            {
                case ScanStatusEnum.ScanFailed:
                    this.FailedScan(result);
                    break;
                case ScanStatusEnum.ScanSucceeded:
                case ScanStatusEnum.ScanWarning:
                    // Typhoon mode skips the wet-packing setting entirely and goes straight to its
                    // own confirmation.
                    if (this._alternativePackingMethod == AlternativePackingMethodEnum.Typhoon)
                    {
                        this.StartTyphoonPacking();
                        break;
                    }
                    // With the wet-packing setting on the user picks dry or wet; with it off,
                    // vacuum packing is always saved as dry.
                    if (this.SettingService.GetBooleanSetting(SettingEnum.IAPWetVacuumPacking))
                    {
                        this.StartVacuumPackingWithWetOption();
                    }
                    else
                    {
                        this.StartVacuumPacking();
                    }
                    break;
            }
        }

        void FailedScan(ScanPackIAPDTO result)
        {
            // Produces the heading, a blank line and then the server's Information text, e.g.
            // "Validation of selected scope failed because:", blank line, reason.
            var message = string.Format(
                "Validation of selected scope failed because:{0}{0}{1}",
                Environment.NewLine,
                result.Information);

            this.RaiseNotificationRequest("Validation Failed ", message);
        }

        private void StartTyphoonPacking()
        {
            // The scope description sits between blank lines, between the intro sentence and the
            // confirmation request.
            var message = new System.Text.StringBuilder(
                "This will start the Typhoon Packing process for this Scope.");
            message.AppendFormat(
                "{0}{0}{1}{0}{0}Please confirm you wish to proceed",
                Environment.NewLine,
                this.SelectedResult.Description);

            var primaryButton = "Start Packing";
            var cancelButton = "Cancel";

            // Declining closes the dialog with nothing saved; only a confirmed reply saves the
            // start.
            this.RaiseConfirmInteractionRequest(
                "Start Typhoon Packing",
                message.ToString(),
                primaryButton,
                cancelButton,
                (bool confirmed) =>
                    {
                        if (confirmed)
                        {
                            this.SaveStartProcess(AlternativePackingMethodEnum.Typhoon);
                        }
                    });
        }

        private void StartVacuumPacking()
        {
            var message = new System.Text.StringBuilder(
                "This will start the Vacuum Packing process for this Scope.");
            message.AppendFormat(
                "{0}{0}{1}{0}{0}Please confirm you wish to proceed",
                Environment.NewLine,
                this.SelectedResult.Description);

            var primaryButton = "Start Packing";
            var cancelButton = "Cancel";

            this.RaiseConfirmInteractionRequest(
                "Start Vacuum Packing",
                message.ToString(),
                primaryButton,
                cancelButton,
                (bool confirmed) =>
                    {
                        if (confirmed)
                        {
                            // This dialog is shown only when wet packing is switched off, so dry
                            // is the only method it can record.
                            this.SaveStartProcess(AlternativePackingMethodEnum.VacuumDryPacking);
                        }
                    });
        }

        private void StartVacuumPackingWithWetOption()
        {
            // Offers two choices with neither checked, so the user must pick one explicitly.
            var options = new OptionsViewModel();
            var quickOptions = new System.Collections.ObjectModel.ObservableCollection<OptionViewModel>();

            // EnumName holds the enum's ToString text so the reply can be parsed back into the
            // method.
            var OptionOne = new OptionViewModel() { EnumName = AlternativePackingMethodEnum.VacuumDryPacking.ToString(), 
                Text="Dry Vacuum Packing", IsChecked=false  };
            quickOptions.Add(OptionOne);

            var OptionTwo = new OptionViewModel() { EnumName = AlternativePackingMethodEnum.VacuumWetPacking.ToString(),
                Text = "Wet Vacuum Packing", IsChecked = false };
            quickOptions.Add(OptionTwo);

            var message = new System.Text.StringBuilder("This will start the Vacuum Packing process for this Scope.");
            message.AppendFormat(
                "{0}{0}{1}{0}{0}Please confirm which packing method is being used",
                Environment.NewLine,
                this.SelectedResult.Description);

            options.UserPrompt = message.ToString();
            options.QuickOptions = quickOptions;

            this.RaiseQuickOptionRequest(
                "Start Vacuum Packing",
                options,
                (bool confirmed, OptionsViewModel response) =>
                {
                    AlternativePackingMethodEnum method;
                    // Saves only when the user confirmed and the chosen option's name parses to a
                    // method; otherwise nothing happens.
                    if (confirmed && Enum.TryParse(response.SelectedQuickOption.EnumName, out method))
                    {
                        this.SaveStartProcess(method);
                    }
                });
        }

        #endregion

        #region Process Methods
        private void EndAlternativePacking()
        {
            // Closes this screen first, then opens the finishing popup using the selected scope's
            // Id.
            this.GoBack();

            var parameters = new UriQuery();
            parameters.Add("id", this.SelectedResult.Id.ToString());
            // Passes on the method this screen was opened for, so the finishing view knows whether
            // the scope is in typhoon or vacuum packing. Any value other than Typhoon goes
            // through as NotUsed.
            parameters.Add("FromFunction", this._alternativePackingMethod.ToString());

            // The finishing view opens in the popup region, receiving the id and FromFunction
            // values.
            this.NavigateToView(
                "PopupRegion",
                "IAPAlternativePackingView",
                parameters);
        }

        private void SaveStartProcess(AlternativePackingMethodEnum packingMethod)
        {
            // Records the start of packing for the selected scope with the chosen method: Typhoon,
            // dry vacuum or wet vacuum.
            var request = new SaveIAPAlternativePackingStartRequest
            {
                PackId = this.SelectedResult.Id,
                PackingMethod = packingMethod
            };

            // Only a successful response goes on to OnSaved; on failure nothing further happens
            // here.
            this.DataService.DispatchRequest<SaveIAPAlternativePackingStartRequest, MainLabelDataResponse>(
                request, response => { if (response.IsSuccess) this.OnSaved(response.Entity); });
        }

        private void OnSaved(MainLabelDataSourceDTO labelData)
        {
            // Leaves the search screen, then prints the label from the data returned by the start
            // request, with fixed print flags.
            this.GoBack();

            this.IAPPrintService.IAPPrintRequest(labelData, false, false, 
                true, true, true, true, true, false);
        }
        #endregion

        #region Search
        /// <summary>
        /// Determines whether this instance can locate record.
        /// </summary>
        /// <returns><c>true</c> if this instance can locate record; otherwise, <c>false</c>.</returns>
        private bool CanLocateRecord()
        {
            // Needs a filter and at least two characters of text: "A" gives false, "AB" gives
            // true, and null text gives false.
            if (this.Filter != null && this.Filter.QuickFind != null && this.Filter.QuickFind.Length > 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Locates the record command.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Page is in invalid state</exception>
        private void LocateRecCommand()
        {
            // The command binding already checks this; the guard stops direct calls that skip that
            // check.
            if (!this.CanLocateRecord())
            {
                throw new InvalidOperationException();
            }

            // User is doing a new search, revert to the 1st page
            if (this._resetSearchToFirstPage)
            {
                this.Filter.PageNumber = 1;
                this.RaisePropertyChanged(() => PageNumber);
                this._resetSearchToFirstPage = false;
            }

            // Runs the base class search. The paging reset above must come first so the request is
            // sent with page 1.
            this.Search();
        }

        /// <summary>
        /// Sets the filter.
        /// </summary>
        private void SetFilter()
        {
            // Rebuilt from scratch on every search so a changed toggle or setting never leaves
            // stale statuses behind.
            IList<TrackedEntityStatusEnum> statusToInclude = new List<TrackedEntityStatusEnum>();
            // The packing status for the current method comes first, so scopes already packing are
            // found and SelectPack routes them to EndAlternativePacking.
            if (this._alternativePackingMethod == AlternativePackingMethodEnum.Typhoon)
            {
                statusToInclude.Add(TrackedEntityStatusEnum.TyphoonPacking);
            }
            else
            {
                statusToInclude.Add(TrackedEntityStatusEnum.Packing);
            }

            // When not limited to packing only, scopes in these extra statuses are also found, and
            // selecting one goes through the start path.
            if (!this.ScopePackingOnly)
            {
                statusToInclude.Add(TrackedEntityStatusEnum.AwaitingISOCycle);
                statusToInclude.Add(TrackedEntityStatusEnum.AwaitingSterilisation);
                statusToInclude.Add(TrackedEntityStatusEnum.Released);

                statusToInclude.Add(TrackedEntityStatusEnum.DirtyPack);
                statusToInclude.Add(TrackedEntityStatusEnum.DecontaminationGross);
                statusToInclude.Add(TrackedEntityStatusEnum.DecontaminationLeakTest);
                statusToInclude.Add(TrackedEntityStatusEnum.DecontaminationSoak);
                statusToInclude.Add(TrackedEntityStatusEnum.PreDecontamination);
                statusToInclude.Add(TrackedEntityStatusEnum.PostDecontamination);
                statusToInclude.Add(TrackedEntityStatusEnum.Washer);
                statusToInclude.Add(TrackedEntityStatusEnum.WrappingPreSterilisation);
                statusToInclude.Add(TrackedEntityStatusEnum.WrappingPostSterilisation);

                // A setting widens the search further still, to scopes in many more processing,
                // storage and transit statuses.
                if (this.SettingService.GetBooleanSetting(SettingEnum.IAPReturnUnpackedScopeIdentification))
                {
                    statusToInclude.Add(TrackedEntityStatusEnum.ScopeStoring);
                    statusToInclude.Add(TrackedEntityStatusEnum.ScopeAtEDS);
                    statusToInclude.Add(TrackedEntityStatusEnum.Connected);
                    statusToInclude.Add(TrackedEntityStatusEnum.Availability);
                    statusToInclude.Add(TrackedEntityStatusEnum.PanRoom);
                    statusToInclude.Add(TrackedEntityStatusEnum.AutoclaveLoading);
                    statusToInclude.Add(TrackedEntityStatusEnum.AutoclaveUnloading);
                    statusToInclude.Add(TrackedEntityStatusEnum.ScopeAssessment);
                    statusToInclude.Add(TrackedEntityStatusEnum.SSCAssembly);
                    statusToInclude.Add(TrackedEntityStatusEnum.Cleaning);
                    statusToInclude.Add(TrackedEntityStatusEnum.StaticCheck);
                    statusToInclude.Add(TrackedEntityStatusEnum.CBD);
                    statusToInclude.Add(TrackedEntityStatusEnum.FunctionChecking);
                    statusToInclude.Add(TrackedEntityStatusEnum.ReInspection);
                    statusToInclude.Add(TrackedEntityStatusEnum.ReInspectionClean);
                    statusToInclude.Add(TrackedEntityStatusEnum.ReInspectionStatic);
                    statusToInclude.Add(TrackedEntityStatusEnum.ReInspectionFunction);
                    statusToInclude.Add(TrackedEntityStatusEnum.ReInspectionSealIntegrity);
                    statusToInclude.Add(TrackedEntityStatusEnum.Complete);
                    statusToInclude.Add(TrackedEntityStatusEnum.UsedUnso);
                    statusToInclude.Add(TrackedEntityStatusEnum.QuarantinedPACU);
                    statusToInclude.Add(TrackedEntityStatusEnum.Dispatched);
                    statusToInclude.Add(TrackedEntityStatusEnum.InTransit);
                    statusToInclude.Add(TrackedEntityStatusEnum.Received);
                    statusToInclude.Add(TrackedEntityStatusEnum.InUse);
                    statusToInclude.Add(TrackedEntityStatusEnum.Used);
                    statusToInclude.Add(TrackedEntityStatusEnum.Recalled);
                }
            }

            // Copied into a new list before being stored on the filter.
            this.Filter.PackStatusToInclude = statusToInclude.ToList();
            // Every search here is fixed to trackable scope records, whatever the toggles say.
            this.Filter.IsScopeOnly = true;
            this.Filter.IsTrackable = true;

            // Null site ids search every site; otherwise the list holds only the user's default
            // site.
            if (this._searchAllSites)
            {
                this.Filter.ProcessingSiteIds = null;
            }
            else
            {
                // Set the filter to the user's default location
                this.Filter.ProcessingSiteIds = new List<Guid>();
                this.Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
            }
        }

        /// <summary>
        /// Called when the view is navigated to
        /// </summary>
        /// <param name="navigationContext">
        /// The navigation Context.
        /// </param>
        /// <param name="callback">
        /// The callback.
        /// </param>
        public override void OnNavigatedToView(
            NavigationContext navigationContext,
            System.Action callback)
        {
            // Reset on every navigation so a previous Typhoon visit does not carry over. Only an
            // exact "Typhoon" value selects Typhoon; any other or missing value means NotUsed.
            this._alternativePackingMethod = AlternativePackingMethodEnum.NotUsed;
            if (this.GetValueFromContext("FromFunction") == AlternativePackingMethodEnum.Typhoon.ToString())
            {
                this._alternativePackingMethod = AlternativePackingMethodEnum.Typhoon;
            }
            
            // Call the base method
            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// Initializes the view model.
        /// </summary>
        protected override void InitViewData()
        {
            // Assigns the fields directly, bypassing the setters, so no page reset is flagged and
            // no command refresh occurs; the view is told of the change by the two calls below.
            this._searchAllSites = false;
            this._scopePackingOnly = false;
            this.RaisePropertyChanged(() => this.ScopePackingOnly);
            this.RaisePropertyChanged(() => this.SearchAllSites);

            // Call the base InitViewData.
            base.InitViewData();
        }

        /// <summary>
        /// No search runs when the screen opens; the user must enter at least two characters and
        /// locate.
        /// </summary>
        public override bool PerformInitialSearch
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The filter is rebuilt just before each request, so the current toggles, method and sites
        /// always apply.
        /// </summary>
        protected override void DispatchSearchRequest(Action<Common.Responses.SearchEntityResponse<PackHeaderDTO>> callback)
        {
            this.SetFilter();
            this.DataService.DispatchRequest<SearchPackRequest, PackSearchResponse>(
                new SearchPackRequest { EntityFilter = this.Filter },
                response =>
                {
                    // The base callback handles the response first; the two checks below then read
                    // Results.
                    callback.Invoke(response);
                    this.NoSearchResultMsg();
                    this.SingleResultProcess();
                });
        }

        /// <summary>
        /// Tells the user when nothing matched, quoting the text they searched for.
        /// </summary>
        private void NoSearchResultMsg()
        {
            if ((this.Results == null) ||
                (this.Results.Count == 0))
            {
                this.RaiseNotificationRequest(
                    "Search",
                    string.Format("The search of '{0}' could not find any scopes at the correct position", this.Filter.QuickFind));
            }
        }

        /// <summary>
        /// Exactly one match is selected and handled at once, starting or finishing packing with no
        /// extra click; zero or several matches wait for the user.
        /// </summary>
        private void SingleResultProcess()
        {
            if ((this.Results != null) &&
                (this.Results.Count == 1))
            {
                this.SelectedResult = Results.First();
                this.SelectPack();
            }
        }

        #endregion

        /// <summary>
        /// Raises the property changed for command conditions.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            // Both commands check SelectedResult in CanSelectPack, so they are refreshed after the
            // base handling has run.
            base.OnSelectedResultChanged();

            _selectPackCommand.RaiseCanExecuteChanged();
            _doubleClickCommand.RaiseCanExecuteChanged();
        }
    }
}
