/*
 * Shows a non-conformance cover sheet in the report viewer, built from a NonConformancePrintDTO.
 * When "DataInContext" is "True", OnNavigatedToView takes the DTO from the region context.
 * Otherwise it sends a GetNonConformancePrintRequest for the id found in the navigation context.
 * Either source fills Model before the base navigation runs; a failed request raises a
 * notification and the navigation goes no further. GenerateLocalReport and ReportName both come
 * from the imported service, and deactivation publishes null on the NonConformancePrintDTO event.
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
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    [Export(typeof (IDisplayNonConformanceCoverSheetViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class DisplayNonConformanceCoverSheetViewModel :
        PrintDisplayViewModel<NonConformancePrintDTO>,
        IDisplayNonConformanceCoverSheetViewModel
    {
        private bool _isFocused;

        [Import]
        protected ILocalReportDataService LocalReportDataService { get; set; }

        [ImportingConstructor]
        public DisplayNonConformanceCoverSheetViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        public bool IsFocused
        {
            get { return _isFocused; }
            set
            {
                if (_isFocused != value)
                {
                    _isFocused = value;

                    // A repeated assignment of the same value raises nothing.
                    RaisePropertyChanged(() => IsFocused);
                }
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            
            // An exact, case-sensitive match with "True" takes the region-context path; anything
            // else, including a missing value, takes the request path.
            if (GetValueFromContext("DataInContext") == bool.TrueString)
            {
                // No type check is made here: Model becomes whatever GetDataFromRegionContext
                // returns for this DTO type.
                Model = GetDataFromRegionContext<NonConformancePrintDTO>();
                base.OnNavigatedToView(navigationContext, callback);
            }
            else
            {
                // The cast to Guid throws if GetIdFromContext does not yield a Guid, before any
                // request is sent.
                DataService.DispatchRequest(new GetNonConformancePrintRequest
                                                {
                                                    EntityId = (Guid) GetIdFromContext(navigationContext)
                                                },
                                            (NonConformancePrintResponse response) =>
                                                {
                                                    if (response.IsSuccess)
                                                    {
                                                        // On success Model is assigned from the response and the
                                                        // navigation continues.
                                                        Model = response.Entity;
                                                        // The lambda () => callback() forwards to the
                                                        // caller's callback, and base here still means the
                                                        // base implementation rather than this override.
                                                        base.OnNavigatedToView(navigationContext, () => callback());
                                                    }
                                                    else
                                                        RaiseNotificationRequest("Unable To Print",
                                                                                 "Details not found to print Non Conformance Cover Sheet");
                                                });
            }
        }
        /// <summary>
        /// Uses whatever Model holds when the base class asks for the report.
        /// </summary>
        protected override LocalReportDataViewModel GenerateLocalReport()
        {
            return LocalReportDataService.GenerateNonConformanceCoverSheet(Model);
        }

        /// <summary>
        /// Focus is requested only after the base initialisation has run.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            IsFocused = true;
        }

        public override string ReportName
        {
            get
            {
                // Each read of the name asks the service, so the value is not cached in this
                // class.
                return LocalReportDataService.GetNonConformanceCoverSheetName();
            }
        }

        public override string Title
        {
            get { return "Report Viewer - Non Conformance Cover Sheet"; }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();

            // Subscribers to the NonConformancePrintDTO event receive null after the base
            // deactivation has run.
            this.EventAggregator.GetEvent<CompositePresentationEvent<NonConformancePrintDTO>>().Publish(null);
        }

    }
}
