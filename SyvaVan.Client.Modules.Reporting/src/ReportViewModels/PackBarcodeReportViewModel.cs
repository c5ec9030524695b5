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
    /// View model that holds the data for a Pack Barcode Book report
    /// </summary>
    [Export(typeof(IPackBarcodeReportViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public class PackBarcodeReportViewModel : ReportSearchResultsViewModel<ReportPackBarcodeFilterDTO, ReportPackBarcodeDTO>, IPackBarcodeReportViewModel
    {
        private PackFilterDTO _packFilter;
        private bool _isGIAIBarcode;
        private bool _isGroup;

        /// <summary>
        /// Constructor for the view model
        /// </summary>
        [ImportingConstructor]
        public PackBarcodeReportViewModel(IAuthorizationService ass)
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
            _packFilter = GetDataFromRegionContext<PackFilterDTO>();

            // Only the exact value "GIAI" selects the GIAI book. Any other value, or none, gives
            // the ID code book.
            if (GetValueFromContext("BarcodeType") == "GIAI")
            {
                _isGIAIBarcode = true;
                ReportCommonDataViewModel = new ReportCommonDataViewModel("Item Barcode Book By GIAI code");
                // This sets a flag on the shared pack filter object from the region context.
                // OnViewDeactivated clears it again.
                _packFilter.GIAICodeMustExist = true;
            }
            else
            {
                _isGIAIBarcode = false;
                ReportCommonDataViewModel = new ReportCommonDataViewModel("Item Barcode Book By ID Code");
            }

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
        }

        /// <summary>
        /// Constructs the search filter DTO to use for the search request.
        /// </summary>
        protected override void SetFilter()
        {
            // The owner and processing sites are both limited to the user's default site.
            Filter.PackFilter.OwnerSiteIds = new List<Guid>();
            Filter.PackFilter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            Filter.PackFilter.ProcessingSiteIds = new List<Guid>();
            Filter.PackFilter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
        }

        /// <summary>
        /// Dispatches the search request.
        /// </summary>
        /// <param name="callback">the callback method to call on completion of the search request</param>
        protected override void DispatchSearchRequest(Action<Common.Responses.SearchEntityResponse<ReportPackBarcodeDTO>> callback)
        {
            // After the first search Filter.PackFilter is this same object, so the site lists
            // SetFilter sets on it are kept.
            Filter.PackFilter = _packFilter;
            DataService.DispatchRequest<SearchReportPackBarcodeRequest, ReportPackBarcodeResponse>(new SearchReportPackBarcodeRequest()
            {
                EntityFilter = Filter
            }, (ReportPackBarcodeResponse response) =>
            {
                callback(response);
            });
        }

        /// <summary>
        /// Binds the data sources used by the report.
        /// </summary>
        /// <param name="reportViewer">the report view</param>
        public override void BindDataSources(ReportViewer reportViewer)
        {
            var barcodeStyle = GetBarcodeStyle();

            foreach (ReportPackBarcodeDTO result in Results)
            {
                // These changes overwrite the result objects in place. Rebinding without a new
                // search applies them again, for example doubling the ID prefix.
                if (_isGIAIBarcode) // we switch the ID with the GIAI code for the GIAI Barcode book only
                {
                    result.UniqueCode = result.GIAI;
                    result.UserCode = result.GIAI;
                }
                else
                {
                    // Example: UniqueCode "A1" and UserCode "X" become "A1    X", joined by four
                    // spaces.
                    result.UserCode = result.UniqueCode + "    " + result.UserCode;
                }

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

            BindDataSource(reportViewer, "Packs", Results);

            List<ReportCommonDataViewModel> reportTitleData = new List<ReportCommonDataViewModel>();
            reportTitleData.Add(ReportCommonDataViewModel);

            BindDataSource(reportViewer, "ReportData", reportTitleData);
        }

        public override string Title
        {
            get
            {
                if (_isGIAIBarcode)
                    return "Report Viewer - Pack Barcode Book (GIAI Code)";
                else
                    return "Report Viewer - Pack Barcode Book (ID Code)";
            }
        }

        public override string ReportName
        {
            get
            {
                return "PackBarcodeBook";
            }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
            // Clears the flag set for the GIAI book, so that later users of the same filter object
            // are not limited by it.
            _packFilter.GIAICodeMustExist = null;

        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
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
