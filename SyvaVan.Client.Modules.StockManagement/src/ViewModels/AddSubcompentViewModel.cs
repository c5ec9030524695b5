/*
 * Lets the user search active stock items that are sub-components, pick one, and pass it through a
 * quantity popup before reporting it as added. Navigating to the view applies the sub-component
 * filter and runs the first search. Typing sets Filter.QuickFind through SearchText, and
 * DispatchSearchRequest sends the filter as a SearchStockRequest. Double-click and OK both reach
 * EnterQuantity, which loads the full stock record, sets its quantity to 1 and opens
 * EditSubCompentView in PopupRegion. When that popup raises SubComponentChangedEvent, the handler
 * unsubscribes, republishes the item as SubComponentAddedEvent and navigates back.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Events;

namespace SyvaVan.Client.Modules.StockManagement.ViewModels
{
    /// <summary>
    /// ViewModel for selecting a sub-component and adding it with a quantity
    /// </summary>
	[Export(typeof(IAddSubComponentViewModel))]
	[RegionMemberLifetime(KeepAlive = false)]
    public sealed class AddSubcompentViewModel : SearchResultsViewModel<StockFilterDTO, StockHeaderDTO>, IAddSubComponentViewModel
    {
        private readonly DelegateCommand _quickFindFilterCommand;
        private readonly DelegateCommand _clearQuickFilterCommand;
        private readonly DelegateCommand _doubleClickAddComponentCommand;
        /// <summary>
        /// OK is enabled only while a result is selected, and OnSelectedResultChanged refreshes
        /// that state.
        /// </summary>
        private readonly DelegateCommand _okCommand;

        [ImportingConstructor]
        public AddSubcompentViewModel()
        {
            _quickFindFilterCommand = new DelegateCommand(QuickFilter);
            _clearQuickFilterCommand = new DelegateCommand(ClearQuickFilter);
            // Double-click goes straight to EnterQuantity with no can-execute check, while OK goes
            // through the CanOk guard in Ok.
            _doubleClickAddComponentCommand = new DelegateCommand(EnterQuantity);
            _okCommand = new DelegateCommand(Ok, CanOk);
        }

        public override string Title
        {
            get { return "Add Component"; }
        }

		/// <summary>
		/// The base class runs no search on arrival. OnNavigatedToView runs QuickFilter instead, so
		/// the first search already carries the sub-component flags.
		/// </summary>
		public override bool PerformInitialSearch
		{
            get	{ return false; }
		}

        public override bool ClearFilterOnNavigateToView
        {
            get { return true; }
        }

        public System.Windows.Input.ICommand QuickFindFilterCommand
        {
            get { return _quickFindFilterCommand; }
        }

        public System.Windows.Input.ICommand ClearQuickFilterCommand
        {
            get { return _clearQuickFilterCommand; }
        }

        public System.Windows.Input.ICommand AddComponentDoubleClickCommand
        {
            get { return _doubleClickAddComponentCommand; }
        }

        public System.Windows.Input.ICommand OkCommand
        {
            get { return _okCommand; }
        }

        private void QuickFilter()
        {
            // Every quick find forces the same flags (sub-components only, active stock only), so
            // the only thing the user can vary is the QuickFind text.
            Filter.ExcludeSubComponents = false;
            Filter.OnlySubComponents = true;
            Filter.ActiveStockOnly = true;
            // Going back to page 1 stops a new search from opening on a later page of the previous
            // results, and the notification updates whatever is bound to PageNumber.
            Filter.PageNumber = 1;
            RaisePropertyChanged(() => PageNumber);
            Search();
        }

        private void ClearQuickFilter()
        {
            // This only clears the text; the current results stay until the next quick find runs a
            // search.
            SearchText = string.Empty;
        }

        public string SearchText
        {
            get { return Filter.QuickFind; }
            set
            {
                // The value is written straight into the shared filter, and a change is raised
                // only when the text differs, so setting the same text again raises nothing.
                if (Filter.QuickFind != value)
                {
                    Filter.QuickFind = value;
                    RaisePropertyChanged(() => SearchText);
                }
            }
        }

        protected override void DispatchSearchRequest(System.Action<SyvaVan.Common.Responses.SearchEntityResponse<StockHeaderDTO>> callback)
        {
            // The lambda adapts the typed StockSearchResponse to the base class callback, which
            // expects a SearchEntityResponse of StockHeaderDTO.
            DataService.DispatchRequest(new SearchStockRequest { EntityFilter = Filter },
                                        (StockSearchResponse response) => { callback(response); });
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Without this, the OK button would keep the enabled state it had before the selection
            // changed.
            _okCommand.RaiseCanExecuteChanged();
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, System.Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // This runs after the base call so that the sub-component flags and page 1 are set on
            // the filter as navigation leaves it, and then a search runs.
            QuickFilter();
        }

        #region add subcomponent

        private bool CanOk()
        {
            return SelectedResult != null;
        }

        private void Ok()
        {
			// Guards direct calls made while nothing is selected, because EnterQuantity reads
			// SelectedResult.Id.
			if (!CanOk())
			{
				throw new System.InvalidOperationException();
			}
			EnterQuantity();
        }
		#endregion

		/// <summary>
		/// Subscribes before opening the popup so the edit view's change event is not missed. Any
		/// earlier subscription is removed first, so a double-click followed by OK leaves only one.
		/// </summary>
		private void EnterQuantity()
		{
            EventAggregator.GetEvent<SubComponentChangedEvent>().Unsubscribe(SubComponentQuantityChanged);
            EventAggregator.GetEvent<SubComponentChangedEvent>().Subscribe(SubComponentQuantityChanged);

            // Fetches the full record for the selected header, starts its quantity at 1 and passes
            // the record itself to the popup view.
            DataService.DispatchRequest(new GetStockRequest { EntityId = SelectedResult.Id }, (StockResponse response) =>
			{
				response.Entity.Quantity = 1;
				NavigateToView("PopupRegion", "EditSubCompentView", null, response.Entity);
			});
		}

        private void SubComponentQuantityChanged(StockFullDTO changedSubComponent)
        {
            // Unsubscribing before publishing means a later change event from the popup no longer
            // reaches this view model. GoBack then leaves the search view once the item has been
            // handed on.
            EventAggregator.GetEvent<SubComponentChangedEvent>().Unsubscribe(SubComponentQuantityChanged);
            EventAggregator.GetEvent<SubComponentAddedEvent>().Publish(changedSubComponent);
            GoBack();
        }
	}
}
