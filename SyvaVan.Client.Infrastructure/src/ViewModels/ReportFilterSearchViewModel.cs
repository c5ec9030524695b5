using System;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Utils;

namespace SyvaVan.Client.Infrastructure.ViewModels
{
    /// <summary>
    /// The filter popup of a report. Besides the filter popup's work it keeps filters the user saves
    /// under a name for this report (ReportFilterName), loads them back and removes them, and shows
    /// or hides inactive lookup entries. Leaving without searching marks the filter IsCancelSearch,
    /// so the report sends no search for it.
    /// </summary>
    public abstract class ReportFilterSearchViewModel<TFilter> : EditFilterSearchViewModel<TFilter>, IReportFilterSearchViewModel<TFilter>
        where TFilter : ReportFilterTransferObject, new()
    {
        private readonly DelegateCommand _reportGoBackCommand;
        private readonly DelegateCommand _suppressScanAutoEnter;
        private readonly DelegateCommand _saveFilterParametersCommand;
        private readonly DelegateCommand _loadFilterParametersCommand;
        private readonly DelegateCommand _removeFilterParametersCommand;
        private readonly DelegateCommand _showHideInactiveCommand;
        private bool _isShowInactive;
        private Guid _savedFilterId;
        private string _savedFilterName;

        protected ReportFilterSearchViewModel()
        {
            _reportGoBackCommand = new DelegateCommand(OnCancelButtonSelected);
            _suppressScanAutoEnter = new DelegateCommand(() => IsScanAutoEnterSuppressed = true);
            _saveFilterParametersCommand = new DelegateCommand(SaveFilterParameters);
            _loadFilterParametersCommand = new DelegateCommand(LoadFilterParameters);
            _removeFilterParametersCommand = new DelegateCommand(RemoveFilterParameters);
            _showHideInactiveCommand = new DelegateCommand(() => IsShowInactive = !IsShowInactive);
        }

        #region Commands

        public ICommand ReportGoBackCommand
        {
            get { return _reportGoBackCommand; }
        }

        public ICommand SuppressScanAutoEnter
        {
            get { return _suppressScanAutoEnter; }
        }

        public ICommand SaveFilterParametersCommand
        {
            get { return _saveFilterParametersCommand; }
        }

        public ICommand LoadFilterParametersCommand
        {
            get { return _loadFilterParametersCommand; }
        }

        public ICommand RemoveFilterParametersCommand
        {
            get { return _removeFilterParametersCommand; }
        }

        public ICommand ShowHideInactiveCommand
        {
            get { return _showHideInactiveCommand; }
        }

        #endregion

        /// <summary>
        /// Whether the selection lists offer inactive entries as well.
        /// </summary>
        public bool IsShowInactive
        {
            get { return _isShowInactive; }
            set
            {
                if (_isShowInactive != value)
                {
                    _isShowInactive = value;
                    RaisePropertyChanged(() => IsShowInactive);
                }
            }
        }

        /// <summary>
        /// Set once the view has asked that a scan no longer enters by itself.
        /// </summary>
        protected bool IsScanAutoEnterSuppressed { get; private set; }

        /// <summary>
        /// The key the saved filters of this report are kept under.
        /// </summary>
        protected abstract ReportFilterNameEnum ReportFilterName();

        #region Search and cancel

        /// <summary>
        /// An invalid filter only shows its errors; a valid one is handed to the report.
        /// </summary>
        protected override void Search()
        {
            if (!IsValid)
            {
                IsErrorReportingDisabled = false;
                RaisePropertyChanged(string.Empty);
                return;
            }

            Filter.IsCancelSearch = false;
            base.Search();
        }

        protected override void OnCancelButtonSelected()
        {
            if (Filter != null)
            {
                Filter.IsCancelSearch = true;
            }

            base.OnCancelButtonSelected();
        }

        #endregion

        #region Saved filters

        /// <summary>
        /// Forgets the saved filter last loaded, so the next save creates a new one.
        /// </summary>
        protected void ResetSavedFilter()
        {
            _savedFilterId = Guid.Empty;
            _savedFilterName = null;
        }

        /// <summary>
        /// Runs on a copy of Filter just before it is saved: clears what is not to be kept (e.g.
        /// dates) and turns what cannot be kept as it is into storable values (e.g. times into
        /// ticks).
        /// </summary>
        protected virtual void AmendFilterSettingsBeforeSave()
        {
        }

        /// <summary>
        /// Runs on the current Filter just before a saved filter replaces it.
        /// </summary>
        protected virtual void CheckFilterSettingsBeforeLoad()
        {
        }

        /// <summary>
        /// Runs on the loaded Filter: restores what AmendFilterSettingsBeforeSave changed.
        /// </summary>
        protected virtual void UpdateFilterSettingsAfterLoad()
        {
        }

        /// <summary>
        /// Asks for a name, then saves the filter under it for this report. The saved filter last
        /// loaded is overwritten.
        /// </summary>
        private void SaveFilterParameters()
        {
            var quickText = new QuickTextDTO
            {
                UserPrompt = "Enter a name for the filter",
                MaxQuickTextLength = 50,
                QuickText = _savedFilterName ?? string.Empty
            };

            RaiseQuickTextRequest("Save Filter", quickText, (confirmed, content) =>
            {
                if (!confirmed || string.IsNullOrWhiteSpace(content.QuickText))
                {
                    return;
                }

                var current = Filter;
                Filter = (TFilter)current.Clone();
                AmendFilterSettingsBeforeSave();
                var fileData = JsonConvert.SerializeObject(Filter);
                Filter = current;

                var parameters = new ReportFilterParameterDTO
                {
                    Id = _savedFilterId,
                    ReportFilterName = ReportFilterName(),
                    FileName = content.QuickText.Trim(),
                    FileData = fileData,
                    IsActive = true
                };

                DataService.DispatchRequest<SaveReportFilterParameterRequest, EmptyResponse>(
                    new SaveReportFilterParameterRequest { Entity = parameters },
                    response =>
                    {
                        if (response.IsSuccess)
                        {
                            _savedFilterName = parameters.FileName;
                            RaiseNotificationRequest(parameters.FileName, "Your report filter has been saved");
                        }
                        else
                        {
                            RaiseNotificationRequest("Save Failed", response.FailureReason);
                        }
                    });
            });
        }

        /// <summary>
        /// Offers the filters saved for this report; the one chosen becomes Filter.
        /// </summary>
        private void LoadFilterParameters()
        {
            DataService.DispatchRequest<GetAllReportFilterByReportRequest, ReportFilterParameterListResponse>(
                new GetAllReportFilterByReportRequest { ReportFilterName = ReportFilterName() },
                response =>
                {
                    if (response.Entities == null || response.Entities.Count == 0)
                    {
                        RaiseNotificationRequest("Load Filter", "There are no saved filters associated with this report");
                        return;
                    }

                    var quickList = new QuickListDTO
                    {
                        UserPrompt = "Select the filter to load",
                        ValueList = response.Entities.Cast<object>().Select(ToForeignKeyItem).Where(x => x != null).OrderBy(x => x.Description).ToList()
                    };

                    RaiseQuickListRequest("Load Filter", quickList, (confirmed, content) =>
                    {
                        if (confirmed && content.SelectedValue != Guid.Empty)
                        {
                            LoadFilter(content.SelectedValue);
                        }
                    });
                });
        }

        /// <summary>
        /// A saved filter of the list as a lookup item (the list holds either).
        /// </summary>
        private static ForeignKeyItem ToForeignKeyItem(object savedFilter)
        {
            var parameters = savedFilter as ReportFilterParameterDTO;
            return parameters != null ? parameters.ToForeignKeyItem() : savedFilter as ForeignKeyItem;
        }

        private void LoadFilter(Guid reportFilterId)
        {
            DataService.DispatchRequest<GetReportFilterParameterRequest, ReportFilterParameterResponse>(
                new GetReportFilterParameterRequest { EntityId = reportFilterId },
                response =>
                {
                    if (response.Entity == null || string.IsNullOrEmpty(response.Entity.FileData))
                    {
                        RaiseNotificationRequest("Load Filter", "The saved filter could not be found");
                        return;
                    }

                    CheckFilterSettingsBeforeLoad();
                    Filter = JsonConvert.DeserializeObject<TFilter>(response.Entity.FileData);
                    _savedFilterId = response.Entity.Id;
                    _savedFilterName = response.Entity.FileName;
                    UpdateFilterSettingsAfterLoad();
                    RaisePropertyChanged(string.Empty);
                });
        }

        /// <summary>
        /// Opens the screen that removes saved filters of this report.
        /// </summary>
        private void RemoveFilterParameters()
        {
            EventAggregator.GetEvent<ReportFilterRemovedEvent>().Subscribe(OnReportFilterRemoved);
            NavigateToView("PopupRegion", "ReportRemoveFilterView", new UriQuery { { "ReportFilterName", ReportFilterName().ToString() } });
        }

        private void OnReportFilterRemoved(Guid reportFilterId)
        {
            EventAggregator.GetEvent<ReportFilterRemovedEvent>().Unsubscribe(OnReportFilterRemoved);

            if (reportFilterId != Guid.Empty && reportFilterId == _savedFilterId)
            {
                ResetSavedFilter();
            }
        }

        #endregion

        #region Time conversions

        /// <summary>
        /// The time of day of a date (the view's time pickers bind dates).
        /// </summary>
        protected TimeSpan? ConvertDateToTimeSpan(DateTime? date)
        {
            return DateTimeUtil.ConvertDateToTimeSpan(date);
        }

        /// <summary>
        /// A time of day as today's date at that time.
        /// </summary>
        protected DateTime? ConvertTimeSpanToDate(TimeSpan? time)
        {
            return DateTimeUtil.ConvertTimeSpanToDate(time);
        }

        /// <summary>
        /// Passes the filter's time, as a date, to setTime (e.g. a property setter).
        /// </summary>
        protected void ConvertFilterTimeSpanToDate(TimeSpan? time, Action<DateTime?> setTime)
        {
            setTime(ConvertTimeSpanToDate(time));
        }

        protected long? ConvertTimeSpanToTicks(TimeSpan? time)
        {
            return time.HasValue ? time.Value.Ticks : (long?)null;
        }

        protected TimeSpan? ConvertTicksToTimeSpan(long? ticks)
        {
            return ticks.HasValue ? new TimeSpan(ticks.Value) : (TimeSpan?)null;
        }

        #endregion
    }
}
