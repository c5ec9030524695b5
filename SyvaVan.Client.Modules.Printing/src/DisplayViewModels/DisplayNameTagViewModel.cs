/*
 * Shows operator name tags in a report viewer, taking the OperatorHeaderDTO items placed in the
 * region context at navigation. The items are copied before the base navigation handler is called,
 * unlike the barcode viewer, which copies inside the base callback. GenerateLocalReport hands the
 * copied list to the local report data service, and InitViewData raises IsFocused after the base
 * setup.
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
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    [Export(typeof(IDisplayNameTagViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class DisplayNameTagViewModel : PrintDisplayViewModel<OperatorHeaderDTO>,
                                           IDisplayNameTagViewModel
    {
        private IEnumerable<OperatorHeaderDTO> _selectedOperators;
        private bool _isFocused;

        [Import] protected ILocalReportDataService LocalReportDataService { get; set; }

        #region Constructor(s) 

        [ImportingConstructor]
        public DisplayNameTagViewModel(IAuthorizationService ass) : base(ass)
        {
            // An empty list keeps the field non-null until navigation replaces it.
            _selectedOperators = new List<OperatorHeaderDTO>();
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

        protected override LocalReportDataViewModel GenerateLocalReport()
        {
            return LocalReportDataService.GenerateNameTagLabels(_selectedOperators);
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The region context must hold a sequence of OperatorHeaderDTO. A null or differently
            // typed context makes the as-cast return null and the List constructor throw, before
            // the base handler or the callback runs.
            _selectedOperators = new List<OperatorHeaderDTO>(navigationContext.NavigationService.Region.Context as IEnumerable<OperatorHeaderDTO>);
            base.OnNavigatedToView(navigationContext, callback);
        }

        public override string ReportName
        {
            // The name comes from the data service, not from the selected operators.
            get { return LocalReportDataService.GetNameTagLabelName(); }
        }

        public override string Title
        {
            get { return "Report Viewer - Name Tag"; }
        }
        #endregion
    }
}
