using System.ComponentModel.Composition;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Infrastructure.ViewModels
{
    /// <summary>
    /// Shows on screen what would otherwise be printed (a label, checklist, note...): once the
    /// model is set and the view initialised, the report GenerateLocalReport builds from it is put
    /// in a viewer, data sources and parameters alike.
    /// </summary>
    public abstract class PrintDisplayViewModel<TModel> : ViewModelWithModel<TModel>
        where TModel : TransferObject
    {
        private ReportViewer _reportViewer;

        protected PrintDisplayViewModel(IAuthorizationService authorizationService)
        {
            AuthorizationService = authorizationService;
        }

        [Import]
        public IEmbeddedPrintDisplayService PrintDisplayService { get; set; }

        public abstract string Title { get; }

        /// <summary>
        /// The name of the report definition shown.
        /// </summary>
        public abstract string ReportName { get; }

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
        /// Builds the report from Model.
        /// </summary>
        protected abstract LocalReportDataViewModel GenerateLocalReport();

        protected override void InitViewData()
        {
            base.InitViewData();

            var reportData = GenerateLocalReport();
            var viewer = PrintDisplayService.CreateReportViewer(ReportName);

            foreach (ReportDataSource dataSource in reportData.LocalReport.DataSources)
            {
                viewer.LocalReport.DataSources.Add(new ReportDataSource(dataSource.Name, dataSource.Value));
            }

            if (reportData.Parameters.Count > 0)
            {
                viewer.LocalReport.SetParameters(reportData.Parameters);
            }

            viewer.RefreshReport();
            ReportViewer = viewer;
        }
    }
}
