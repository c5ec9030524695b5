/*
 * Shows stock issue notes in the report viewer from a list of PrintIssuedStockNoteDTO taken from
 * the region context. OnNavigatedToView stores that list only when "DataInContext" is "True" and
 * then runs the base navigation. Any other value raises a notification. GenerateLocalReport passes
 * the stored list, not Model, to the imported service. On deactivation, null is published on the
 * StockIssueFullDTO event.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
	[Export(typeof(IDisplayStockIssueNoteViewModel))]
	[RegionMemberLifetime(KeepAlive = false)]
	public class DisplayStockIssueNoteViewModel :
		PrintDisplayViewModel<PrintIssuedStockNoteDTO>,
        IDisplayStockIssueNoteViewModel
	{
		private bool _isFocused;
	    /// <summary>
	    /// This field has no initialiser, so it stays null until a successful navigation stores the
	    /// region's list.
	    /// </summary>
	    private IList<PrintIssuedStockNoteDTO> _issueNoteList;

		[Import]
		protected ILocalReportDataService LocalReportDataService { get; set; }

		[ImportingConstructor]
        public DisplayStockIssueNoteViewModel(IAuthorizationService ass)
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
					// Changing the value raises PropertyChanged once; setting it to the same value
					// raises nothing.
					_isFocused = value;

					RaisePropertyChanged(() => IsFocused);
				}
			}
		}

        public override void OnNavigatedToView(NavigationContext navigationContext, System.Action callback)
        {
            if (GetValueFromContext("DataInContext") == bool.TrueString)
            {
                // The list is kept by reference rather than copied, so changes to it elsewhere
                // show up in a later report.
                _issueNoteList = GetDataFromRegionContext<IList<PrintIssuedStockNoteDTO>>();
                base.OnNavigatedToView(navigationContext, callback);
                return;
            }
            RaiseNotificationRequest("Unable To Print", "Details not found to print Issue Note");
        }

		protected override LocalReportDataViewModel GenerateLocalReport()
		{
		    // Model is not used by this viewer; the report is built from the whole stored list,
		    // which may hold several notes.
		    return LocalReportDataService.GenerateStockIssueNotes(_issueNoteList);
		}

        protected override void InitViewData()
        {
            base.InitViewData();
            IsFocused = true;
        }

        public override string ReportName
        {
            get { return "SSD_StockIssueNote"; }
        }

        public override string Title
        {
            get { return "Report Viewer - Stock Issue Note"; }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
            // This publishes on the StockIssueFullDTO event, the same one the stock pick list
            // viewer uses, not on an event of this viewer's PrintIssuedStockNoteDTO type.
            this.EventAggregator.GetEvent<CompositePresentationEvent<StockIssueFullDTO>>().Publish(null);
        }
    }
}
