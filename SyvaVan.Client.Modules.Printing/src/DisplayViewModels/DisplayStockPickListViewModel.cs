/*
 * Shows a stock issue pick list in the report viewer from a StockIssueFullDTO held in the region
 * context. OnNavigatedToView fills Model and continues with the base navigation only when
 * "DataInContext" is "True"; otherwise it raises a "Details not found" notification.
 * GenerateLocalReport asks the imported service to build the pick list from Model. Deactivation
 * publishes null on the StockIssueFullDTO event, which the stock issue note viewer also publishes
 * on.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    [Export(typeof (IDisplayStockPickListViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class DisplayStockPickListViewModel :
        PrintDisplayViewModel<StockIssueFullDTO>,
        IDisplayStockPickListViewModel
    {
        private bool _isFocused;

        [Import]
        protected ILocalReportDataService LocalReportDataService { get; set; }

        [ImportingConstructor]
        public DisplayStockPickListViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        public bool IsFocused
        {
            get { return _isFocused; }
            set
            {
                // The equality guard keeps bindings from being notified when nothing changed.
                if (_isFocused != value)
                {
                    _isFocused = value;

                    RaisePropertyChanged(() => IsFocused);
                }
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The comparison is ordinal against "True", so other spellings skip loading and go to
            // the notification.
            if (GetValueFromContext("DataInContext") == bool.TrueString)
            {
                // The DTO is stored before the base call so Model already holds it during the rest
                // of navigation.
                Model = GetDataFromRegionContext<StockIssueFullDTO>();
                base.OnNavigatedToView(navigationContext, callback);
                return;

            }
            RaiseNotificationRequest("Unable To Print", "Details not found to print Pick List");
        }
        protected override LocalReportDataViewModel GenerateLocalReport()
        {
            // This uses Model as it stands when called, so without a successful navigation the
            // service gets whatever Model held before.
            return LocalReportDataService.GenerateStockPickList(Model);
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            IsFocused = true;
        }

        public override string ReportName
        {
            // The fixed report name is paired with the title below, which names a stock issue
            // rather than a pick list.
            get { return "SSD_StockIssue"; }
        }

        public override string Title
        {
            get { return "Report Viewer - Stock Issue"; }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
            // Any subscriber to CompositePresentationEvent<StockIssueFullDTO> receives null when
            // either stock viewer is deactivated.
            this.EventAggregator.GetEvent<CompositePresentationEvent<StockIssueFullDTO>>().Publish(null);
        }
    }
}
