/*
 * Shows a heavy label report for one label data record in a report viewer region. When the
 * DataInContext navigation parameter is exactly "True" the model comes from the region context;
 * otherwise it is loaded by the id parameter with a GetMainLabelDataRequest. Base navigation runs
 * only once Model is assigned, GenerateLocalReport turns that model into the heavy label report,
 * and deactivation publishes a null MainLabelDataSourceDTO event.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// With KeepAlive false, Prism removes this view from its region when deactivated instead of
    /// retaining it.
    /// </summary>
    [Export(typeof(IDisplayHeavyLabelViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    class DisplayHeavyLabelViewModel : PrintDisplayViewModel<MainLabelDataSourceDTO>, IDisplayHeavyLabelViewModel
    {
        #region field

        private bool _isFocused;

        #endregion // fields

        #region properties and dependencies
        [Import]
        protected ILocalReportDataService LocalReportDataService { get; set; }

        /// <summary>
        /// Change notification fires only when the value changes; InitViewData sets it to true once
        /// base initialisation is done.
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
        public DisplayHeavyLabelViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            IsFocused = true;
        }
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Without a DataInContext parameter, or with any value but the exact, case-sensitive
            // "True", control falls through to the fetch by id.
            if (navigationContext.Parameters["DataInContext"] != null)
            {
                if (navigationContext.Parameters["DataInContext"] == true.ToString())
                {
                    // If the region context is not a MainLabelDataSourceDTO, the as cast leaves
                    // Model null and base navigation still continues.
                    Model =
                        navigationContext.NavigationService.Region.Context as MainLabelDataSourceDTO;

                    base.OnNavigatedToView(navigationContext, callback);

                    // Stops here so no request is sent once the model came from the context.
                    return;
                }
            }
            // A missing or malformed id makes Guid.Parse throw before the request goes out. The
            // handler runs asynchronously: on success it sets Model and resumes base navigation,
            // on failure it only raises the notification and the callback is never run.
            DataService.DispatchRequest<GetMainLabelDataRequest, MainLabelDataResponse>(
                new GetMainLabelDataRequest { EntityId = Guid.Parse(navigationContext.Parameters["id"]) },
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
                                                 "Heavy Label details not found.");
                    }
                });
        }
        #endregion // constructor

        #region methods

        protected override LocalReportDataViewModel GenerateLocalReport()
        {
            // The second argument is passed as null.
            return LocalReportDataService.GenerateHeavyLabel(Model, null);
        }

        public override string Title
        {
            get { return "Report Viewer - Heavy Label"; }
        }

        public override string ReportName
        {
            get { return LocalReportDataService.GetHeavyLabelName(); }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
            // Once the base deactivation runs, a null payload is published on the
            // MainLabelDataSourceDTO event.
            EventAggregator.GetEvent<CompositePresentationEvent<MainLabelDataSourceDTO>>()
                .Publish(null);
        }

        #endregion
    }

}
