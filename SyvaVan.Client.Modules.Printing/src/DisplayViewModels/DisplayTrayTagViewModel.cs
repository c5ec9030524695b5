/*
 * Shows pack tag labels in a report viewer, using the PackTagLabelDTO items found in the region
 * context at navigation. The items are copied into a list before the base navigation handler runs.
 * GenerateLocalReport sends the list to the local report data service, and ReportName asks the
 * same service for a name based on the first label.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    [Export(typeof(IDisplayTrayTagViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class DisplayTrayTagViewModel : PrintDisplayViewModel<PackTagLabelDTO>,
                                           IDisplayTrayTagViewModel
    {
        /// <summary>
        /// Stays null until OnNavigatedToView assigns it, unlike the empty lists the barcode and
        /// name tag viewers start with.
        /// </summary>
        private IEnumerable<PackTagLabelDTO> _tagLabels;
        private bool _isFocused;

        [Import] protected ILocalReportDataService LocalReportDataService { get; set; }

        #region Constructor(s) 

        [ImportingConstructor]
        public DisplayTrayTagViewModel(IAuthorizationService ass) : base(ass)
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
        protected override void InitViewData()
        {
            base.InitViewData();
            IsFocused = true;
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The region context must be a sequence of PackTagLabelDTO. Otherwise the as-cast
            // gives null and the List constructor throws.
            _tagLabels = new List<PackTagLabelDTO>(navigationContext.NavigationService.Region.Context as IEnumerable<PackTagLabelDTO>);
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override LocalReportDataViewModel GenerateLocalReport()
        {
            return LocalReportDataService.GenerateTrayTagLabels(_tagLabels);
        }

        public override string Title
        {
            get { return "Report Viewer - Tag Label"; }
        }

        public override string ReportName
        {
            get 
            {
                // FirstOrDefault passes null to the service when the list is empty. If navigation
                // has not yet assigned the list, calling FirstOrDefault on it throws.
                return LocalReportDataService.GetTrayTagLabelName(_tagLabels.FirstOrDefault());
            }
        }
        #endregion
    }
}
