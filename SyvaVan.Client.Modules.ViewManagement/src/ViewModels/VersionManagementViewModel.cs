/*
 * Lists the version records of one pack and offers actions on the selected version. The pack id
 * arrives through navigation and is stored in SelectedPackId, which is copied into the search
 * filter each time a search is dispatched. Selecting a row rebuilds VersionChangeResult with a
 * single entry describing that change. It also re-evaluates the three commands: printing the
 * version's checklist, opening the version in the inventory editor popup, and opening the pack's
 * version history report. ChangeVersionViewModel is the plain row type shown in
 * VersionChangeResult.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;

using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;

using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Client.Modules.InventoryManagement.Services;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    [Export(typeof (IVersionManagementViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public class VersionManagementViewModel : SearchResultsViewModel<PackVersionFilterDTO, PackVersionDTO>,
                                              IVersionManagementViewModel
    {
        private readonly IInventoryPrintService _inventoryPrintService;
        private readonly DelegateCommand _printChecklistCommand;
        private readonly DelegateCommand _viewVersionCommand;
        private readonly DelegateCommand _versionReportCommand;

        #region Private fields

        private bool _isOffsiteView;
        /// <summary>
        /// This is the id of the pack whose versions are listed. It enables the report command and
        /// is written into Filter.Id on every search.
        /// </summary>
        private Guid? SelectedPackId;
        /// <summary>
        /// After any selection change this holds exactly one entry, rebuilt by
        /// OnSelectedResultChanged.
        /// </summary>
        readonly ObservableCollection<ChangeVersionViewModel> _versionChangeResult;
        #endregion Private fields


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VersionManagementViewModel"/> class.
        /// </summary>
        [ImportingConstructor]
        public VersionManagementViewModel(IInventoryPrintService inventoryPrintService)
        {
            _inventoryPrintService = inventoryPrintService;
            // The print and history commands depend on SelectedResult and the report command on
            // SelectedPackId, so each needs RaiseCanExecuteChanged when its source changes.
            _printChecklistCommand = new DelegateCommand(PrintChecklist, CanPrintChecklist);
            _viewVersionCommand = new DelegateCommand(ViewVersionHistory, CanViewVersionHistory);
            _versionReportCommand = new DelegateCommand(VersionReport, CanVersionReport);
            _versionChangeResult = new ObservableCollection<ChangeVersionViewModel>();
        }

        #endregion Constructors


        #region Public Properties

        public override string Title
        {
            get { return "Version Management"; }
        }

        public System.Windows.Input.ICommand PrintChecklistCommand
        {
            get { return _printChecklistCommand;  }
        }

        public System.Windows.Input.ICommand ViewVersionCommand
        {
            get { return _viewVersionCommand; }
        }

        public System.Windows.Input.ICommand VersionReportCommand
        {
            get { return _versionReportCommand; }
        }

        public ObservableCollection<ChangeVersionViewModel> VersionChangeResult
        {
            get { return _versionChangeResult; }
        }

        public bool IsOffsiteView
        {
            get { return _isOffsiteView; }
            set
            {
                if (_isOffsiteView != value)
                {
                    _isOffsiteView = value;
                    RaisePropertyChanged(() => IsOffsiteView);
                }
            }
        }

        #endregion

        #region Commands callback

        /// <summary>
        /// Determines whether print a check lis can be executed.
        /// </summary>
        private bool CanPrintChecklist()
        {
            return SelectedResult != null;
        }

        /// <summary>
        /// Print a checklist.
        /// </summary>
        private void PrintChecklist()
        {
            // A direct call without a selection throws here, unlike ViewVersionHistory, which just
            // returns.
            if (!CanPrintChecklist()) throw new InvalidOperationException();

            // This overload returns the response directly instead of taking a callback. The
            // checklist is printed only when the request succeeds and carries label data;
            // otherwise nothing happens.
            var response = DataService.DispatchRequest<GetMainLabelByPackDetailRequest, MainLabelDataResponse>(new GetMainLabelByPackDetailRequest { EntityId = SelectedResult.Id });
            if (response.IsSuccess)
            {
                if (response.Entity != null)
                {
                    _inventoryPrintService.PrintPreviousChecklist(response.Entity);
                }
            }
        }

        /// <summary>
        /// Determines whether this instance can view history.
        /// </summary>
        private bool CanViewVersionHistory()
        {
            return SelectedResult != null;
        }

        /// <summary>
        /// Determines whether this instance can view report.
        /// </summary>
        private bool CanVersionReport()
        {
            return SelectedPackId != null;
        }

        /// <summary>
        /// View history.
        /// </summary>
        private void ViewVersionHistory()
        {
            if (!CanViewVersionHistory()) return;
            // The id sent is that of the selected version row, not the pack. FromFunction is sent
            // as "VersionManagement", and this view reads the same key when it is navigated to.
            var query = new UriQuery { { "id", SelectedResult.Id.ToString() }, { "FromFunction", "VersionManagement" } };
            NavigateToView("PopupRegion", "AddEditInventoryView", query, null);
        }

        private void VersionReport()
        {
            // The report receives the pack id, whereas ViewVersionHistory sends the id of the
            // version row.
            var query = new UriQuery { { "id", SelectedPackId.ToString() } };
            NavigateToView("PopupRegion", "PackVersionHistoryReportView", query, null);
        }

        #endregion Commands callback

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Clearing first keeps the list at one entry. When nothing is selected, a blank entry
            // with all fields null is still added.
            VersionChangeResult.Clear();
            ChangeVersionViewModel changeVersion = new ChangeVersionViewModel();
            if (SelectedResult != null)
            {               
                changeVersion.ChangeImplementedBy = SelectedResult.ChangeImplementedBy;
                changeVersion.ChangeReason = SelectedResult.ChangeReason;
                changeVersion.ChangeRequestedBy = SelectedResult.ChangeRequestedBy;
                changeVersion.ChangeOperator = SelectedResult.ChangeOperator;
                // Date and time become separate strings, formatted with the current culture's
                // short date and long time patterns.
                changeVersion.Date = SelectedResult.CreationDate.ToShortDateString();
                changeVersion.Time = SelectedResult.CreationDate.ToLongTimeString();
            }
            VersionChangeResult.Add(changeVersion);

            // Commands are refreshed after the base handling and after the detail entry is
            // rebuilt, so bound buttons reflect the new selection.
            _printChecklistCommand.RaiseCanExecuteChanged();
            _viewVersionCommand.RaiseCanExecuteChanged();
            _versionReportCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<PackVersionDTO>> callback)
        {
            // The filter is reassigned on every search, so results stay limited to the pack this
            // view was opened for.
            Filter.Id = SelectedPackId;
            DataService.DispatchRequest<SearchPackVersionsRequest, SearchPackVersionResponse>(new SearchPackVersionsRequest { EntityFilter = Filter }, response =>
            {
                callback(response);
            });
        }

        #region Navigation

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // SelectedPackId is set before the base navigation runs, because DispatchSearchRequest
            // reads it for any search dispatched afterwards.
            SelectedPackId = GetIdFromContext(navigationContext).Value;
            string fromFunction = GetValueFromContext("FromFunction");
            // Only the "OffsiteInventory" source turns on the offsite view. Any other or missing
            // value resets it to false.
            if (!string.IsNullOrEmpty(fromFunction) && fromFunction == "OffsiteInventory")
            {
                IsOffsiteView = true;
            }
            else
            {
                IsOffsiteView = false;
            }
            base.OnNavigatedToView(navigationContext, callback);
            // This is re-evaluated here because SelectedPackId has changed without a selection
            // change to trigger a refresh.
            _versionReportCommand.RaiseCanExecuteChanged();
        }

        #endregion
    }

    /// <summary>
    /// Each instance is the detail row for one version change. Its auto-properties raise no change
    /// notifications, so values are filled in before the row is added to VersionChangeResult.
    /// </summary>
    public class ChangeVersionViewModel : NotificationObject
    {
        public String ChangeRequestedBy { get; set; }
        public String ChangeImplementedBy { get; set; }
        public String ChangeReason { get; set; }
        public String ChangeOperator { get; set; }
        public String Date { get; set; }
        public String Time { get; set; }
    }
}
