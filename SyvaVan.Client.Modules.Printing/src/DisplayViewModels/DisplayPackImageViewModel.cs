/*
 * Shows an item image for printing. The image data are always taken from the region context, with
 * no DataInContext check and no request by id. GenerateLocalReport and ReportName both go through
 * the local report data service. On deactivation, null is published on MediaPrintingCompletedEvent
 * rather than on an event typed by the model.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Removed from its region by Prism once deactivated, because KeepAlive is false.
    /// </summary>
    [Export(typeof(IDisplayPackImageViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class DisplayPackImageViewModel : PrintDisplayViewModel<PackImagePrintDTO>, IDisplayPackImageViewModel
    {
        #region Service references
        /// <summary>
        /// Pack Image report data service
        /// </summary>
        [Import]
        protected ILocalReportDataService LocalReportDataService { get; set; }

        #endregion

        private bool _isFocused;
        #region Constructor

        [ImportingConstructor]
        public DisplayPackImageViewModel(IAuthorizationService ass) : base(ass)
        {
        }

        #endregion

        #region Properties

        public bool IsFocused
        {
            get { return _isFocused; }
            set
            {
                // PropertyChanged is raised only when the value changes.
                if (_isFocused != value)
                {
                    _isFocused = value;
                    RaisePropertyChanged(() => IsFocused);
                }
            }
        }

        #endregion

        #region Navigation handlers
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Whatever the region context holds for this type becomes Model before the base
            // handler runs.
            Model = GetDataFromRegionContext<PackImagePrintDTO>();
            base.OnNavigatedToView(navigationContext, callback);
        }
        #endregion

        protected override Infrastructure.ViewModels.ReportData.LocalReportDataViewModel GenerateLocalReport()
        {
            return LocalReportDataService.GeneratePackImage(Model);
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            //Set the viewer to focus
            IsFocused = true;
        }


        public override string ReportName
        {
            get { return LocalReportDataService.GetPackImagePrintName(); }
        }

        public override string Title
        {
            get { return "Print Item Image"; }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
            // Publishes null on the media printing completed event after base deactivation.
            EventAggregator.GetEvent<MediaPrintingCompletedEvent>().Publish(null);
        }
    }
}
