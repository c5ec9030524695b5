/*
 * Shows an item action label in the report viewer, and it can get its ItemActionLabelDTO in two
 * ways. When the "DataInContext" navigation parameter is "True", OnNavigatedToView takes the DTO
 * straight from the region context. Otherwise it sends a GetItemActionLabelDataRequest for the
 * "id" parameter and continues only when the response succeeds. GenerateLocalReport builds report
 * data from Model, and both the report name and the report data come from the imported service.
 * Deactivation publishes null on the ItemActionLabelDTO event.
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
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    [Export(typeof (IDisplayItemActionLabelViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    internal class DisplayItemActionLabelViewModel : PrintDisplayViewModel<ItemActionLabelDTO>,
                                                     IDisplayItemActionLabelViewModel
    {
        private bool _isFocused;

        [Import]
        protected ILocalReportDataService LocalReportDataService { get; set; }

        [ImportingConstructor]
        public DisplayItemActionLabelViewModel(IAuthorizationService ass)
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

                    // PropertyChanged is raised through an expression so the property name follows
                    // any rename.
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
            // Unlike the other viewers this one reads the navigation parameters directly. The
            // outer null check and the nested "True" comparison together decide the path: a
            // missing value, or any value other than "True", falls through to the server request
            // below.
            if (navigationContext.Parameters["DataInContext"] != null)
                if (navigationContext.Parameters["DataInContext"] == bool.TrueString)
                {
                    // The as cast yields null when the region context holds some other type, and
                    // navigation still continues with that null Model.
                    Model = navigationContext.NavigationService.Region.Context as ItemActionLabelDTO;
                    base.OnNavigatedToView(navigationContext, callback);
                    return;
                }

            // An "id" parameter holding a GUID string is required here. Guid.Parse throws
            // ArgumentNullException when it is absent and FormatException when it is not a valid
            // GUID.
            DataService.DispatchRequest(new GetItemActionLabelDataRequest { EntityId = Guid.Parse(navigationContext.Parameters["id"]) },
                                        (ItemActionLabelDataResponse response) =>
                                            {
                                                // On failure only a notification is raised, so the
                                                // base navigation never runs and the callback is not
                                                // passed on.
                                                if (response.IsSuccess)
                                                {
                                                    Model = response.Entity;
                                                    // Inside the lambda, base still calls
                                                    // PrintDisplayViewModel's implementation, not this
                                                    // override, so nothing recurses.
                                                    base.OnNavigatedToView(navigationContext, callback);
                                                }
                                                else
                                                    RaiseNotificationRequest("Unable To Display", "Label details not found.");
                                            });
        }

        protected override LocalReportDataViewModel GenerateLocalReport()
        {
            return LocalReportDataService.GenerateItemActionLabel(Model);
        }

        public override string Title
        {
            get { return "Report Viewer - Item Action Label"; }
        }

        public override string ReportName
        {
            // The name is asked of the service on each read instead of being a fixed string.
            get { return LocalReportDataService.GetItemActionLabelName(); }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();

            // Every subscriber to CompositePresentationEvent<ItemActionLabelDTO> receives null
            // when this view closes.
            this.EventAggregator.GetEvent<CompositePresentationEvent<ItemActionLabelDTO>>().Publish(null);
        }
    }
}
