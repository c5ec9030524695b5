using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.Validation;
using System.IO;
using System.ComponentModel.Composition;
using System.Drawing.Imaging;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// View model that holds the data for a Stock Barcode Book report
    /// </summary>
    [Export(typeof(IStockBarcodeReportViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public class StockBarcodeReportViewModel : ReportSearchResultsViewModel<ReportStockBarcodeFilterDTO, ReportStockBarcodeDTO>, IStockBarcodeReportViewModel
    {
        private StockFilterDTO _originalFilter;
        private bool _isGroup;

        /// <summary>
        /// Constructor for the view model
        /// </summary>
        [ImportingConstructor]
        public StockBarcodeReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        #region Imports
        /// <summary>
        /// Gets or sets the <see cref="IBarcodeService"/> instance
        /// </summary>
        [Import]
        protected IBarcodeService BarcodeService { get; set; }
        #endregion Imports

        /// <summary>
        /// Gets a value indicating whether the search should be executed immediately or only when the user issues the command
        /// </summary>
        public override bool PerformInitialSearch
        {
            get { return true; }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The stock filter object is shared through the region context and is changed here,
            // then reset when focus is lost.
            _originalFilter = GetDataFromRegionContext<StockFilterDTO>();

            // Only the exact string "True" turns on grouping.
            if (GetValueFromContext("GroupItems") == "True")
            {
                _isGroup = true;
            }
            else
            {
                _isGroup = false;
            }

            base.OnNavigatedToView(navigationContext, callback);

            // Set after the base call, unlike the other report view models in this module.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Stock Barcode Book");
        }

        /// <summary>
        /// Constructs the search filter DTO to use for the search request.
        /// </summary>
        protected override void SetFilter()
        {
            // Implementation not required
        }

        /// <summary>
        /// Dispatches the search request.
        /// </summary>
        /// <param name="callback">the callback method to call on completion of the search request</param>
        protected override void DispatchSearchRequest(Action<Common.Responses.SearchEntityResponse<ReportStockBarcodeDTO>> callback)
        {
            // Sub-components are left out of this book. The flag is put back to false in
            // OnViewLostFocus because the filter object is shared.
            _originalFilter.ExcludeSubComponents = true;
            Filter.StockFilter = _originalFilter;
            DataService.DispatchRequest<SearchReportStockBarcodeRequest, ReportStockBarcodeResponse>(new SearchReportStockBarcodeRequest()
            {
                EntityFilter = Filter
            }, callback);
        }

        /// <summary>
        /// Binds the data sources used by the report.
        /// </summary>
        /// <param name="reportViewer">the report view</param>
        public override void BindDataSources(ReportViewer reportViewer)
        {
            var barcodeStyle = GetBarcodeStyle();
            foreach (ReportStockBarcodeDTO result in Results)
            {
                if (_isGroup)
                    result.Group = result.Description[0];

                System.Drawing.Image image;
                // Any style other than Barcode2D gets the 1D barcode.
                if (barcodeStyle == BarcodeTypeEnum.Barcode1D)
                    image = BarcodeService.MakeBarcodeImage(result.UniqueCode, 1, 30, false);
                else if (barcodeStyle == BarcodeTypeEnum.Barcode2D)
                    image = BarcodeService.Make2DBarcodeImage(result.UniqueCode, false, false);
                else
                    image = BarcodeService.MakeBarcodeImage(result.UniqueCode, 1, 30, false);

                using (var stream = new MemoryStream())
                {
                    // Stored as PNG bytes for the report. The image is disposed once its bytes are
                    // copied.
                    image.Save(stream, ImageFormat.Png);
                    result.BarcodeImage = stream.ToArray();
                    image.Dispose();
                }
            }

            BindDataSource(reportViewer, "Stock", Results);

            List<ReportCommonDataViewModel> reportTitleData = new List<ReportCommonDataViewModel>();
            reportTitleData.Add(ReportCommonDataViewModel);

            BindDataSource(reportViewer, "ReportData", reportTitleData);
        }

        public override string Title
        {
            get
            {
                return "Report Viewer - Stock Barcode Book";
            }
        }

        public override string ReportName
        {
            get
            {
                return "StockBarcodeBook";
            }
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            // Resets the shared filter flag set for this search. If focus returns, the next search
            // sets it again.
            _originalFilter.ExcludeSubComponents = false;
            SetVisibility(false);
            base.OnViewLostFocus();
        }

        /// <summary>
        /// Return the <see cref="BarcodeTypeEnum"/> defined in the system settings
        /// </summary>
        private BarcodeTypeEnum GetBarcodeStyle()
        {
            var barcodeString = SettingService.GetStringSetting(SettingEnum.EntityBarcodeStyle);
            // Enum.Parse throws if the setting is missing or does not name a BarcodeTypeEnum
            // member.
            return (BarcodeTypeEnum)Enum.Parse(typeof(BarcodeTypeEnum), barcodeString);
        }
    }
}
