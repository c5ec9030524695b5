/*
 * Shows a loan kit order in the report viewer, built from a LoanKitPaperworkDataSourceDTO in the
 * region context. OnNavigatedToView copies that DTO into Model unconditionally and then runs the
 * base navigation. GenerateLocalReport passes Model to the imported service's paperwork builder.
 * ReportName is also supplied by that service.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    [Export(typeof (IDisplayLoanKitOrderViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class DisplayLoanKitOrderViewModel :
        PrintDisplayViewModel<LoanKitPaperworkDataSourceDTO>,
        IDisplayLoanKitOrderViewModel
    {
        private bool _isFocused;

        [Import]
        protected ILocalReportDataService LocalReportDataService { get; set; }

        [ImportingConstructor]
        public DisplayLoanKitOrderViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        public bool IsFocused
        {
            get { return _isFocused; }
            set
            {
                // Only an actual change of value notifies listeners.
                if (_isFocused != value)
                {
                    _isFocused = value;

                    RaisePropertyChanged(() => IsFocused);
                }
            }
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            IsFocused = true;
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // There is no "DataInContext" check and no fallback here. Whatever
            // GetDataFromRegionContext returns becomes Model, and the base navigation always runs.
            Model = GetDataFromRegionContext<LoanKitPaperworkDataSourceDTO>();
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override LocalReportDataViewModel GenerateLocalReport()
        {
            // The report data reflects Model as set by the last navigation.
            return LocalReportDataService.GenerateLoanKitPaperwork(Model);
        }

        public override string Title
        {
            get { return "Report Viewer - Loan Kit Order"; }
        }

        public override string ReportName
        {
            // The report name comes from the service, so changing it there changes which report
            // this viewer names.
            get { return LocalReportDataService.GetLoanKitPaperworkName(); }
        }
    }
}
