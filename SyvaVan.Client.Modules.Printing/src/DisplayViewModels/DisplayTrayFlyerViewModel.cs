/*
 * Shows a tray flyer sheet for a single MainLabelDataSourceDTO held in Model. When navigating, the
 * model is taken either directly from the region context or from a GetMainLabelDataRequest keyed
 * by the id in the navigation context. GenerateLocalReport builds the sheet from Model, so Model
 * has to be set before the report is produced. On deactivation, the view publishes null on the
 * shared MainLabelDataSourceDTO event.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    [Export(typeof(IDisplayTrayFlyerViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class DisplayTrayFlyerViewModel : PrintDisplayViewModel<MainLabelDataSourceDTO>,
                                             IDisplayTrayFlyerViewModel
    {
        private bool _isFocused;
        [Import] protected ILocalReportDataService LocalReportDataService { get; set; }

        #region Constructor(s) 

        [ImportingConstructor]
        public DisplayTrayFlyerViewModel(IAuthorizationService ass) : base(ass)
        {
        }

        #endregion

        #region Properties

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

        #endregion

        #region Overriden Methods
        protected override LocalReportDataViewModel GenerateLocalReport()
        {
            return LocalReportDataService.GenerateTrayFlyerSheet(Model);
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            IsFocused = true;
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The context value is compared with true.ToString(), which is "True". Only that exact
            // text takes the in-context path; any other value fetches the data by id.
            if (GetValueFromContext("DataInContext") == true.ToString())
            {
                // Model is filled before the base handler is called, so the report source is in
                // place when navigation continues.
                Model = GetDataFromRegionContext<MainLabelDataSourceDTO>();
                base.OnNavigatedToView(navigationContext, callback);
            }
            else
            {
                // GetIdFromContext gives a nullable id, and reading .Value throws
                // InvalidOperationException when it holds no value.
                DataService.DispatchRequest(new GetMainLabelDataRequest { EntityId = GetIdFromContext(navigationContext).Value }, (MainLabelDataResponse response) =>
                {
                    if (response.IsSuccess)
                    {
                        // Assigned first because GenerateLocalReport reads Model. The caller's
                        // callback is then invoked here and is also passed on to the base handler.
                        Model = response.Entity;
                        callback();
                        base.OnNavigatedToView(navigationContext, callback);
                    }
                    else
                    {
                        // On failure, Model stays unchanged and neither the callback nor the base
                        // handler runs; the user only sees this notification.
                        RaiseNotificationRequest("Unable To Display", "Flyer Sheet details not found.");
                    }
                }); 
            }
        }

        public override string ReportName
        {
            get { return LocalReportDataService.GetTrayFlyerSheetName(); }
        }

        public override string Title
        {
            get { return "Report Viewer - Flyer Sheet"; }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
            // Subscribers to this event receive null as the payload once the viewer is
            // deactivated.
            EventAggregator.GetEvent<CompositePresentationEvent<MainLabelDataSourceDTO>>().Publish(null);
        }
        #endregion
    }
}
