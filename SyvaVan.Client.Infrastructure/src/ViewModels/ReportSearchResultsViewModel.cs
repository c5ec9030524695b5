using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Infrastructure.ViewModels
{
    /// <summary>
    /// A report over search results. Unless PerformInitialSearch is true, opening the report opens
    /// its filter popup (SetFilter); coming back from the popup searches, unless the popup was
    /// cancelled. The results are bound to the report's viewer (BindDataSources), or exported at once
    /// when the filter asks for that; the export writes the results as a CSV file and opens it.
    /// </summary>
    public abstract class ReportSearchResultsViewModel<TFilter, TResult> : SearchResultsViewModel<TFilter, TResult>, IReportSearchResultsViewModel<TFilter, TResult>
        where TFilter : ReportFilterTransferObject, new()
        where TResult : class, ITransferObject
    {
        private readonly DelegateCommand _filterCommand;
        private readonly DelegateCommand _exportDataCommand;
        private readonly DelegateCommand _editTitleCommand;
        private readonly InteractionRequest<Confirmation> _reportTitleRequest;
        private ReportViewer _reportViewer;
        private bool _isReportVisible = true;
        private bool _isFocused;

        protected ReportSearchResultsViewModel(IAuthorizationService authorizationService)
        {
            AuthorizationService = authorizationService;
            _filterCommand = new DelegateCommand(SetFilter);
            _exportDataCommand = new DelegateCommand(ExportData, () => Results != null && Results.Count > 0);
            _editTitleCommand = new DelegateCommand(EditTitle, () => ReportCommonDataViewModel != null);
            _reportTitleRequest = new InteractionRequest<Confirmation>();
        }

        [Import]
        public IEmbeddedReportViewerService ReportViewerService { get; set; }

        /// <summary>
        /// The name of the report definition.
        /// </summary>
        public abstract string ReportName { get; }

        /// <summary>
        /// The heading data of the report.
        /// </summary>
        public ReportCommonDataViewModel ReportCommonDataViewModel { get; set; }

        /// <summary>
        /// The viewer showing the report; created the first time the report is shown.
        /// </summary>
        public ReportViewer ReportViewer
        {
            get { return _reportViewer; }
            private set
            {
                _reportViewer = value;
                RaisePropertyChanged(() => ReportViewer);
            }
        }

        /// <summary>
        /// The viewer is hidden while a popup is open over the report.
        /// </summary>
        public bool IsReportVisible
        {
            get { return _isReportVisible; }
        }

        public bool IsFocused
        {
            get { return _isFocused; }
            set
            {
                if (_isFocused != value)
                {
                    _isFocused = value;
                    RaisePropertyChanged(() => IsFocused);
                }
            }
        }

        #region Commands

        /// <summary>
        /// Opens the filter popup again.
        /// </summary>
        public ICommand FilterCommand
        {
            get { return _filterCommand; }
        }

        public ICommand ExportDataCommand
        {
            get { return _exportDataCommand; }
        }

        /// <summary>
        /// Lets the user type the report's title.
        /// </summary>
        public ICommand EditTitleCommand
        {
            get { return _editTitleCommand; }
        }

        public IInteractionRequest ReportTitleRequest
        {
            get { return _reportTitleRequest; }
        }

        #endregion

        #region Search

        /// <summary>
        /// Opening the report opens the filter popup rather than searching.
        /// </summary>
        public override bool PerformInitialSearch
        {
            get { return false; }
        }

        /// <summary>
        /// Coming back from the filter popup searches with the filter.
        /// </summary>
        public override bool RefreshWhenNavigatedBackToView
        {
            get { return true; }
        }

        /// <summary>
        /// Opens the report's filter popup on Filter.
        /// </summary>
        protected abstract void SetFilter();

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, () =>
            {
                if (!PerformInitialSearch)
                {
                    SetFilter();
                }

                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// Searches, then shows the results in the report, or exports them when the filter asks
        /// for a direct export. When the search found more than it returned, the user is told.
        /// </summary>
        protected override void Search()
        {
            DispatchSearchRequest(response =>
            {
                Results = new ObservableCollection<TResult>(response == null || response.Entities == null ? new List<TResult>() : response.Entities);
                TotalNumberOfRecords = response == null ? 0 : response.TotalNumberOfRecords;
                TotalNumberOfPages = response == null ? 0 : response.TotalNumberOfPages;

                if (Filter.ExportResultsDirect)
                {
                    if (response != null && response.TotalNumberOfRecords > Results.Count)
                    {
                        RaiseNotificationRequest("Search Results", TotalResultsMessage(response.TotalNumberOfRecords, Results.Count, "exported"));
                    }

                    ExportData();
                }
                else
                {
                    if (response != null && response.TotalNumberOfRecords > Results.Count)
                    {
                        RaiseNotificationRequest("Search Results", TotalResultsMessage(response.TotalNumberOfRecords, Results.Count, "displayed"));
                    }

                    ShowReport();
                }

                AfterResultsSet();
            });
        }

        protected override void AfterResultsSet()
        {
            base.AfterResultsSet();
            _exportDataCommand.RaiseCanExecuteChanged();
            _editTitleCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The message for a search that found more records than can be shown; displayType says
        /// what happens to them ("displayed" or "exported").
        /// </summary>
        protected virtual string TotalResultsMessage(int totalRecords, int maximumRecords, string displayType)
        {
            return string.Format("There are an estimated {0} records for this search.{2}Only the first {1} can be {3}.{2}Try refining your search criteria using the filter option", totalRecords, maximumRecords, Environment.NewLine, displayType);
        }

        #endregion

        #region Report

        /// <summary>
        /// Binds the report's data sources (BindDataSource for each dataset).
        /// </summary>
        public abstract void BindDataSources(ReportViewer reportViewer);

        /// <summary>
        /// Adds one dataset of the report definition.
        /// </summary>
        protected void BindDataSource(ReportViewer reportViewer, string dataSetName, object data)
        {
            reportViewer.LocalReport.DataSources.Add(new ReportDataSource(dataSetName, data));
        }

        /// <summary>
        /// Binds the current results to the viewer afresh and refreshes it.
        /// </summary>
        protected void ShowReport()
        {
            if (ReportViewer == null)
            {
                ReportViewer = ReportViewerService.Create(ReportName);
            }

            ReportViewer.LocalReport.DataSources.Clear();
            BindDataSources(ReportViewer);
            ReportViewer.RefreshReport();
        }

        /// <summary>
        /// Shows or hides the viewer.
        /// </summary>
        protected void SetVisibility(bool isVisible)
        {
            if (_isReportVisible != isVisible)
            {
                _isReportVisible = isVisible;
                RaisePropertyChanged(() => IsReportVisible);
            }
        }

        private void EditTitle()
        {
            _reportTitleRequest.Raise(new Confirmation { Title = "Report Title", Content = ReportCommonDataViewModel.ReportTitle }, confirmation =>
            {
                var title = confirmation.Content as string;
                if (confirmation.Confirmed && !string.IsNullOrWhiteSpace(title))
                {
                    ReportCommonDataViewModel.ReportTitle = title;
                    ReportCommonDataViewModel.ReportTitleEdited = true;
                    ShowReport();
                }
            });
        }

        #endregion

        #region Export

        /// <summary>
        /// The name of the exported report: its title.
        /// </summary>
        protected virtual string GetReportName()
        {
            return ReportCommonDataViewModel != null ? ReportCommonDataViewModel.ReportTitle : Title;
        }

        /// <summary>
        /// The records exported; the results by default.
        /// </summary>
        protected virtual ObservableCollection<TResult> GetResultData()
        {
            return Results;
        }

        /// <summary>
        /// The position of a result property among the exported columns; unlisted ones come last.
        /// </summary>
        protected virtual int ExportColumnOrder(string columnName)
        {
            return int.MaxValue;
        }

        /// <summary>
        /// The heading of an exported column.
        /// </summary>
        protected virtual string ExportColumnHeader(string columnName)
        {
            return columnName.ToUpper(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// One row per record and one column per readable property of a plain type (text, number,
        /// date, Guid, enum), in ExportColumnOrder order, headed by ExportColumnHeader.
        /// </summary>
        protected virtual DataTable GetDataTable()
        {
            var properties = typeof(TResult).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && IsExportable(p.PropertyType))
                .OrderBy(p => ExportColumnOrder(p.Name))
                .ToList();

            var table = new DataTable(GetReportName());
            foreach (var property in properties)
            {
                var column = table.Columns.Add(property.Name, typeof(string));
                column.Caption = ExportColumnHeader(property.Name);
            }

            var data = GetResultData();
            if (data != null)
            {
                foreach (var result in data)
                {
                    table.Rows.Add(properties.Select(p => (object)Convert.ToString(p.GetValue(result, null), CultureInfo.CurrentCulture)).ToArray());
                }
            }

            return table;
        }

        /// <summary>
        /// Writes GetDataTable as a CSV file in the temporary folder and opens it.
        /// </summary>
        protected virtual void ExportData()
        {
            var table = GetDataTable();
            var csv = new StringBuilder();

            csv.AppendLine(string.Join(",", table.Columns.Cast<DataColumn>().Select(c => ToCsvField(c.Caption))));
            foreach (DataRow row in table.Rows)
            {
                csv.AppendLine(string.Join(",", row.ItemArray.Select(v => ToCsvField(Convert.ToString(v, CultureInfo.CurrentCulture)))));
            }

            var fileName = string.Join("_", (GetReportName() ?? "Report").Split(Path.GetInvalidFileNameChars()));
            var path = Path.Combine(Path.GetTempPath(), string.Format("{0} {1:yyyyMMddHHmmss}.csv", fileName, DateTime.Now));
            File.WriteAllText(path, csv.ToString(), Encoding.UTF8);

            Process.Start(path);
        }

        private static bool IsExportable(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid);
        }

        private static string ToCsvField(string value)
        {
            value = value ?? string.Empty;
            if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
            {
                return "\"" + value.Replace("\"", "\"\"") + "\"";
            }

            return value;
        }

        #endregion
    }
}
