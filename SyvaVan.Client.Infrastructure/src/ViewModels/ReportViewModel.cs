using System.ComponentModel.Composition;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Infrastructure.ViewModels
{
    /// <summary>
    /// A report over one model object that the opening screen hands over: once the model is set
    /// and the view initialised, the report is bound (BindDataSources) and shown.
    /// </summary>
    public abstract class ReportViewModel<TModel> : ViewModelWithModel<TModel>
        where TModel : TransferObject
    {
        private ReportViewer _reportViewer;

        protected ReportViewModel(IAuthorizationService authorizationService)
        {
            AuthorizationService = authorizationService;
        }

        [Import]
        public IEmbeddedReportViewerService ReportViewerService { get; set; }

        public abstract string Title { get; }

        /// <summary>
        /// The name of the report definition.
        /// </summary>
        public abstract string ReportName { get; }

        /// <summary>
        /// The heading data of the report.
        /// </summary>
        public ReportCommonDataViewModel ReportCommonDataViewModel { get; set; }

        /// <summary>
        /// The viewer showing the report.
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
        /// Binds the report's data sources (BindDataSource for each dataset).
        /// </summary>
        public abstract void BindDataSources(ReportViewer reportViewer);

        protected void BindDataSource(ReportViewer reportViewer, string dataSetName, object data)
        {
            reportViewer.LocalReport.DataSources.Add(new ReportDataSource(dataSetName, data));
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            if (ReportViewer == null)
            {
                ReportViewer = ReportViewerService.Create(ReportName);
            }

            ReportViewer.LocalReport.DataSources.Clear();
            BindDataSources(ReportViewer);
            ReportViewer.RefreshReport();
        }
    }
}
