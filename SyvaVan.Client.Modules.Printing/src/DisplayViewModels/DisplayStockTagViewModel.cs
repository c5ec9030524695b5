/*
 * Shows a batch of stock tag labels in the report viewer. The whole collection is taken from the
 * region context and a print code from the navigation parameters. Model is never set here, so the
 * private list and code are what GenerateLocalReport and ReportName use. Nothing is published on
 * deactivation.
 */
using System;
using System.Linq;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Client.Infrastructure.ViewModels;using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.Enums;
using System.Collections.Generic;
namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    [Export(typeof(IDisplayStockTagViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class DisplayStockTagViewModel : PrintDisplayViewModel<StockTagLabelPrintDTO>, IDisplayStockTagViewModel
    {
        /// <summary>
        /// Copy of the labels taken at navigation, so later changes to the region context do not
        /// reach the report.
        /// </summary>
        private IEnumerable<StockTagLabelPrintDTO> _tagLabels;
        private bool _isFocused;
        /// <summary>
        /// Stays at the enum's default value when PrintCode does not parse.
        /// </summary>
        private StockPrintCodeEnum _codeToPrint;
        [Import]
        protected ILocalReportDataService LocalReportDataService { get; set; }

        #region Constructor

        [ImportingConstructor]
        public DisplayStockTagViewModel(IAuthorizationService ass) : base(ass)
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

        protected override void InitViewData()
        {
            base.InitViewData();

            //Set the viewer to focus
            IsFocused = true;
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // If the context is not a sequence of StockTagLabelPrintDTO, the as-cast yields null
            // and the List constructor throws ArgumentNullException.
            _tagLabels = new List<StockTagLabelPrintDTO>(navigationContext.NavigationService.Region.Context as IEnumerable<StockTagLabelPrintDTO>);
            // Enum.TryParse accepts a member name or number; on failure _codeToPrint is set to the
            // enum default rather than left at its previous value.
            Enum.TryParse<StockPrintCodeEnum>(NavigationContext.Parameters["PrintCode"].ToString(), out _codeToPrint);
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override Infrastructure.ViewModels.ReportData.LocalReportDataViewModel GenerateLocalReport()
        {
            return LocalReportDataService.GenerateStockTagLabels(_tagLabels, _codeToPrint);
        }

        public override string Title
        {
            get { return "Report Viewer -Stock Tag Label"; }
        }

        public override string ReportName
        {
            // The name is chosen from the first label only; an empty list passes null to the
            // service.
            get { return LocalReportDataService.GetStockTagLabelName(_tagLabels.FirstOrDefault()); }
        }
    }
}
