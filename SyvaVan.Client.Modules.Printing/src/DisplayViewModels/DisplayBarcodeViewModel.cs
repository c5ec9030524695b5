/*
 * Shows barcode labels in a report viewer, built from the PrintBarcodeDTO items that the
 * navigating code puts in the region context. On navigation the base handler runs first. The
 * context is copied into a new list only inside that handler's completion callback, before the
 * caller's callback runs. GenerateLocalReport passes the copy to the local report data service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    [Export(typeof(IDisplayBarcodeViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class DisplayBarcodeViewModel : PrintDisplayViewModel<PrintBarcodeDTO>,
                                           IDisplayBarcodeViewModel
    {
        /// <summary>
        /// Starts as an empty list, so the field is never null if a report is generated before
        /// navigation supplies the real items.
        /// </summary>
        private IEnumerable<PrintBarcodeDTO> _barcodeList;
        private bool _isFocused;

        [Import] protected ILocalReportDataService LocalReportDataService { get; set; }

        #region Constructor(s) 

        [ImportingConstructor]
        public DisplayBarcodeViewModel(IAuthorizationService ass) : base(ass)
        {
            _barcodeList = new List<PrintBarcodeDTO>();
        }

        #endregion

        #region Properties

        public bool IsFocused
        {
            get { return _isFocused; }
            set
            {
                // Notifies only on a real change, so setting true twice raises a single
                // notification.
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
            return LocalReportDataService.GenerateBarcodeLabels(_barcodeList);
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, () =>
            {
                // The region context must be a sequence of PrintBarcodeDTO. If it is null or of
                // another type, the as-cast yields null and the List constructor throws.
                _barcodeList = new List<PrintBarcodeDTO>(navigationContext.NavigationService.Region.Context as IEnumerable<PrintBarcodeDTO>);
                callback();
            });

        }

        protected override void InitViewData()
        {
            base.InitViewData();
            // Set after the base setup, so the focus change follows the initialised view data.
            IsFocused = true;
        }

        public override string ReportName
        {
            get { return LocalReportDataService.GetBarcodeLabelName(); }
        }

        public override string Title
        {
            get { return "Report Viewer - Barcodes"; }
        }
        #endregion
    }
}
