/*
 * Shows where an item or its content is located, using a located-pack result taken from the region
 * context. An optional scanned-area value is also read from the context. Together with the active
 * module and the record type, it decides both the window title and a content flag passed to the
 * report generator. If DataInContext is not "True", navigation stops silently, with no
 * notification, no base call and no callback. On deactivation, null is published on the
 * located-pack event.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    [Export(typeof(IDisplayLocationDocumentViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class DisplayLocationDocumentViewModel : PrintDisplayViewModel<LocatePackResultDTO>, IDisplayLocationDocumentViewModel
    {
        [Import]
        protected ILocalReportDataService LocalReportDataService { get; set; }

        /// <summary>
        /// Empty unless navigation supplies a non-blank ScannedArea; a value from an earlier
        /// navigation of the same instance stays when a later one omits it.
        /// </summary>
        private string _scannedArea = string.Empty;
        /// <summary>
        /// Default title until a located-pack result arrives and GetTitle replaces it.
        /// </summary>
        private string _title = "Report Viewer";
        private bool _isFocused;
        #region Constructor

        [ImportingConstructor]
        public DisplayLocationDocumentViewModel(IAuthorizationService ass) : base(ass)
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

        #region Navigation handlers
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Blank or missing values leave _scannedArea unchanged, so it is compared against enum
            // names only when something was supplied.
            if (!string.IsNullOrWhiteSpace(GetValueFromContext("ScannedArea")))
            {
                _scannedArea = GetValueFromContext("ScannedArea");
            }

            if (GetValueFromContext("DataInContext") == true.ToString())
            {
                Model = GetDataFromRegionContext<LocatePackResultDTO>();

                // _title is written directly, not through a setter, so the explicit notification
                // below is what makes the view refresh its title.
                _title = GetTitle();

                RaisePropertyChanged(() => Title);

                base.OnNavigatedToView(navigationContext, callback);
            }
        }
        #endregion

        protected override Infrastructure.ViewModels.ReportData.LocalReportDataViewModel GenerateLocalReport()
        {
            // The flag is true only for content records, when the module is Despatch or
            // MobileDespatch or the scanned area is BinInput or DoorScan. Example: module Despatch
            // with RecordType Content gives true. DoorScan with a non-Content record gives false.
            // GetTitle uses the same condition, so the two must change together.
            return LocalReportDataService.GenerateLocationDocument(Model,
                (AuthorizationService.ActiveModule == ModuleEnum.Despatch
                 || AuthorizationService.ActiveModule == ModuleEnum.MobileDespatch
                 || _scannedArea == ScannedAreaEnum.BinInput.ToString() || _scannedArea == ScannedAreaEnum.DoorScan.ToString())
                 && Model.RecordType == LocateResultTypeEnum.Content);
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            //Set the viewer to focus
            IsFocused = true;
        }


        public override string ReportName
        {
            get { return LocalReportDataService.GetLocationDocumentName(); }
        }

        public override string Title
        {
            get {return _title; }
        }

        private string GetTitle()
        {
            // Mirrors the content flag in GenerateLocalReport, so the title names content exactly
            // when the report is generated as content.
            if ((AuthorizationService.ActiveModule == ModuleEnum.Despatch
                 || AuthorizationService.ActiveModule == ModuleEnum.MobileDespatch
                 || _scannedArea == ScannedAreaEnum.BinInput.ToString() || _scannedArea == ScannedAreaEnum.DoorScan.ToString())
                 && Model.RecordType == LocateResultTypeEnum.Content)
            {
                return "Report Viewer - Item Content Location";
            }
            return "Report Viewer - Item Location";
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();

            //Release the model from global context.
            EventAggregator.GetEvent<CompositePresentationEvent<LocatePackResultDTO>>().Publish(null);
        }
    }
}
