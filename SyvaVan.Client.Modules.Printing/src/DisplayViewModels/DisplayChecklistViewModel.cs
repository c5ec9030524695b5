/*
 * Shows a checklist report for one label data record in a report viewer region. On navigation it
 * first reads three option flags from the navigation parameters. It then takes its model either
 * from the region context or from a GetMainLabelDataRequest sent through DataService, and hands
 * control to the base navigation handler only once the model is set. GenerateLocalReport later
 * combines that model with the stored flags, and deactivation publishes a null
 * MainLabelDataSourceDTO event.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Common;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Checklist viewmodel
    /// </summary>
    [Export(typeof(IDisplayChecklistViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class DisplayChecklistViewModel : PrintDisplayViewModel<MainLabelDataSourceDTO>, IDisplayChecklistViewModel
    {
        #region field

        private bool _isFocused;

        /// <summary>
        /// These three flags are written only in OnNavigatedToView and read only in
        /// GenerateLocalReport.
        /// </summary>
        private bool _groupStockItems;
        private bool _checkForSetChecking;
        private bool _isAdHocRequest;
        #endregion // fields

        #region properties and dependencies
        [Import]
        protected ILocalReportDataService LocalReportDataService { get; set; }

        /// <summary>
        /// Notifies only on a real change; on a new instance InitViewData turns it from false to
        /// true, which raises the notification a bound view can react to.
        /// </summary>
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

        #endregion // properties and dependencies

        #region constructor

        [ImportingConstructor]
        public DisplayChecklistViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        #endregion // constructor

        #region methods
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The test is an ordinal, case-sensitive string comparison with bool.ToString(), which
            // is "True"; a value such as "true" or "1" leaves the flag false.
            if (GetValueFromContext("GroupItems") == true.ToString())
            {
                _groupStockItems = true;
            }
            else
            {
                _groupStockItems = false;
            }

            if (GetValueFromContext("SetChecking") == true.ToString())
            {
                _checkForSetChecking = true;
            }
            else
            {
                _checkForSetChecking = false;
            }

            // Only the exact value AdHocRequest marks the checklist as ad hoc; any other value
            // clears the flag.
            if (GetValueFromContext("RequestedBy") == "AdHocRequest")
            {
                _isAdHocRequest = true;
            }
            else
            {
                _isAdHocRequest = false;
            }


            // Two sources for the model: data the caller already put in the region context, or a
            // fetch by id. In both, base.OnNavigatedToView runs after Model is assigned.
            if (GetValueFromContext("DataInContext") == true.ToString())
            {
                Model = GetDataFromRegionContext<MainLabelDataSourceDTO>();
                base.OnNavigatedToView(navigationContext, callback);
            }
            else
            {
                // The request is asynchronous, so base navigation and its callback run inside the
                // response handler; on failure the callback is never invoked and only the
                // notification is raised.
                DataService.DispatchRequest<GetMainLabelDataRequest, MainLabelDataResponse>(
                    new GetMainLabelDataRequest { EntityId = (Guid)GetIdFromContext(navigationContext) },
                    response =>
                    {
                        if (response.IsSuccess)
                        {
                            Model = response.Entity;
                            base.OnNavigatedToView(navigationContext, callback);
                        }
                        else
                        {
                            RaiseNotificationRequest("Unable To Display",
                                                     "Checklist details not found.");
                        }
                    });
            }
        }
        protected override LocalReportDataViewModel GenerateLocalReport()
        {
            // The second and fifth arguments are null; grouping, ad-hoc and set-checking options
            // come from the flags parsed during navigation.
            return LocalReportDataService.GenerateChecklist(Model, null, _groupStockItems, _isAdHocRequest, null, _checkForSetChecking);
        }
        protected override void InitViewData()
        {
            base.InitViewData();
            IsFocused = true;
        }
        public override string ReportName
        {
            get { return LocalReportDataService.GetChecklistName(); }
        }

        public override string Title
        {
            get { return "Report Viewer - Checklist"; }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
            // After the base deactivation runs, a null payload is published to the
            // MainLabelDataSourceDTO event's subscribers.
            EventAggregator.GetEvent<CompositePresentationEvent<MainLabelDataSourceDTO>>()
                .Publish(null);
        }
        #endregion // methods
    }

}
