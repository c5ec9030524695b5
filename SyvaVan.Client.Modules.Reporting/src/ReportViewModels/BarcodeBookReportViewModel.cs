/*
 * Builds the barcode book report from a DTO passed through the region context. Navigation loads
 * the model, creates the shared sub-report data and sets the title. Binding then renders each
 * barcode to PNG bytes in the style named by a setting, orders the list and binds the "Barcodes"
 * and "ReportData" sources. OnNavigatedToView must run before BindDataSources, because binding
 * reads Model and ReportCommonDataViewModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.TransferObjects.Report;
using Microsoft.Reporting.WinForms;
using SyvaVan.Common.Responses;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using System.IO;
using System.Drawing.Imaging;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Validation;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// View model for viewing barcode book reports.
    /// </summary>
    [Export(typeof(IBarcodeBookReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class BarcodeBookReportViewModel : ReportViewModel<ReportBarcodeBookDTO>, IBarcodeBookReportViewModel
    {
        #region Fields
        /// <summary>
        /// Stays null until OnNavigatedToView assigns it; Title returns this field.
        /// </summary>
        private string _title;
        #endregion

        #region Imports
        /// <summary>
        /// Gets the barcode service to use.
        /// </summary>
        [Import]
        protected IBarcodeService BarcodeService
        {
            get;
            set;
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs a new BarcodeBookReportViewModel instance.
        /// </summary>
        /// <param name="ass">The authorization serivce to use.</param>
        [ImportingConstructor]
        public BarcodeBookReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        #endregion

        #region Navigation Overrides

        /// <summary>
        /// Called when the region has navigated to this view model.
        /// </summary>
        /// <param name="navigationContext">The context of the navigation.</param>
        /// <param name="callback">The callback to invoke when the navigation is complete.</param>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Model is loaded first because the next lines read ReportTitle from it.
            this.Model = this.GetDataFromRegionContext<ReportBarcodeBookDTO>();

            this.ReportCommonDataViewModel = new ReportCommonDataViewModel(this.Model.ReportTitle + " Barcode Book");
            
            this._title = "Report Viewer - " + this.Model.ReportTitle + " Barcode Book";
            // Title has only a getter over the field, so views bound to it learn of the new value
            // only through this notification.
            this.RaisePropertyChanged(() => Title);

            // The base call comes last, so Model, the sub-report data and the title are already
            // set when it runs.
            base.OnNavigatedToView(navigationContext, callback);
        }
        #endregion

        #region Base Class Overrides

        /// <summary>
        /// Called to bind the data sources to the report viewer.
        /// </summary>
        /// <param name="reportViewer">The report viewer to bind.</param>
        public override void BindDataSources(ReportViewer reportViewer)
        {
            // The style is read once per bind, not per barcode. A setting that does not name an
            // enum member makes the bind throw here, before any image is made.
            var barcodeStyle = this.GetBarcodeStyle();
            foreach (var barcode in this.Model.Barcodes)
            {
                // Group is the first character of Description, e.g. "Apple" groups under 'A'. An
                // empty Description throws an IndexOutOfRangeException.
                if (this.Model.GroupItems) barcode.Group = barcode.Description[0];
                switch (barcodeStyle)
                {                    
                    case SyvaVan.Common.Enums.BarcodeTypeEnum.DataMatrix:
                        // The image is encoded as PNG into memory, and only the byte array is kept
                        // on the barcode for the report. Both using blocks dispose the stream and
                        // the bitmap after each item.
                        using (var stream = new MemoryStream())
                        {
                            using (var barcodeImage = this.BarcodeService.Make2DBarcodeImage(barcode.Code, false, false))
                            {
                                barcodeImage.Save(stream, ImageFormat.Png);

                                barcode.BarcodeImage = stream.ToArray();
                            }
                        }
                        break;

                    case SyvaVan.Common.Enums.BarcodeTypeEnum.Barcode:
                    // Any style value other than DataMatrix, including unlisted enum values, falls
                    // through to a linear barcode.
                    default:
                        using (var stream = new MemoryStream())
                        {
                            using (var barcodeImage = this.BarcodeService.MakeBarcodeImage(
                                barcode.Code,
                                1,
                                30,
                                false))
                            {
                                barcodeImage.Save(stream, ImageFormat.Png);

                                barcode.BarcodeImage = stream.ToArray();
                            }
                        }
                        break;
                }
            }
            // Grouping takes precedence over OrderBy and always sorts by Description, so items
            // sharing a first letter come out together. OrderBy is matched case-sensitively
            // against "Description" and "Code". Any other value, including null, binds the
            // barcodes in model order.
            if (this.Model.GroupItems) this.BindDataSource(reportViewer, "Barcodes", this.Model.Barcodes.OrderBy(x => x.Description));
            else if (this.Model.OrderBy == "Description") this.BindDataSource(reportViewer, "Barcodes", this.Model.Barcodes.OrderBy(x => x.Description));
            else if (this.Model.OrderBy == "Code") this.BindDataSource(reportViewer, "Barcodes", this.Model.Barcodes.OrderBy(x => x.Code));
            else this.BindDataSource(reportViewer, "Barcodes", this.Model.Barcodes);

            // The shared title data is wrapped in a one-element list so it can be bound as the
            // "ReportData" source.
            var subReportData = new List<ReportCommonDataViewModel>();
            subReportData.Add(this.ReportCommonDataViewModel);

            this.BindDataSource(reportViewer, "ReportData", subReportData);
        }

        /// <summary>
        /// Gets the title of the view.
        /// </summary>
        public override string Title
        {
            get { return this._title; }
        }

        /// <summary>
        /// Gets the name of the report associated with this view.
        /// </summary>
        public override string ReportName
        {
            get { return "BarcodeBook"; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Gets the style of barcode that should be used
        /// </summary>
        private BarcodeTypeEnum GetBarcodeStyle()
        {
            // Enum.Parse here is case-sensitive. A null setting throws ArgumentNullException, and
            // an unknown name throws ArgumentException.
            string settingName = ((ISettingsReader)SettingService).GetStringSetting(SettingEnum.Roams_BarcodeStyle);
            BarcodeTypeEnum barcodeType = (BarcodeTypeEnum)Enum.Parse(typeof(BarcodeTypeEnum), settingName);
            return barcodeType;
        }
        #endregion

    }
}
