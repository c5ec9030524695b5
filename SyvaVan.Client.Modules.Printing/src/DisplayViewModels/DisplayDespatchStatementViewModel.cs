/*
 * Shows a despatch statement in the report viewer, built from the same DespatchInvoiceFullDTO type
 * as the invoice viewer. OnNavigatedToView takes the DTO from the region context into Model only
 * when "DataInContext" is "True", and only then runs the base navigation. Any other value produces
 * a notification instead. GenerateLocalReport passes Model to the imported service's statement
 * builder. Deactivation publishes null on the DespatchInvoiceFullDTO event shared with the other
 * despatch viewers.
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
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    [Export(typeof(IDisplayDespatchStatementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class DisplayDespatchStatementViewModel : 
        PrintDisplayViewModel<DespatchInvoiceFullDTO>,
        IDisplayDespatchStatementViewModel
    {
        private bool _isFocused;

        [Import]
        protected ILocalReportDataService LocalReportDataService { get; set; }

        [ImportingConstructor]
        public DisplayDespatchStatementViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        public bool IsFocused
        {
            get { return _isFocused; }
            set
            {
                // Comparing before assigning means unchanged values don't notify bindings.
                if (_isFocused != value)
                {
                    _isFocused = value;

                    RaisePropertyChanged(() => IsFocused);
                }
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Values such as "true" or "1" do not match bool.TrueString and end in the
            // notification branch.
            if (GetValueFromContext("DataInContext") == bool.TrueString)
            {
                // The DTO must be in place before the base navigation continues, so the assignment
                // comes first.
                Model = GetDataFromRegionContext<DespatchInvoiceFullDTO>();
                base.OnNavigatedToView(navigationContext, callback);
                return;

            }
            RaiseNotificationRequest("Unable To Print", "Details not found to print Despatch Statement");
        }

        protected override LocalReportDataViewModel GenerateLocalReport()
        {
            // Returns the service's statement data for the current Model, so it depends on a
            // successful navigation having set it.
            return LocalReportDataService.GenerateDespatchStatement(Model);
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            IsFocused = true;
        }

        public override string ReportName
        {
            get { return "SSD_DES_Statement"; }
        }

        public override string Title
        {
            get { return "Report Viewer - Despatch Statement"; }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();

            // The payload type is the invoice DTO rather than a statement-specific one, so
            // subscribers cannot tell which despatch viewer closed from the event alone.
            this.EventAggregator.GetEvent<CompositePresentationEvent<DespatchInvoiceFullDTO>>().Publish(null);
        }
    }
}
