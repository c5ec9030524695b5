/*
 * Lets the user search stock by quick-find text, hides results already added elsewhere, and hands
 * the chosen item's code back to whoever opened the view. Navigation reads a StockFilterDTO from
 * the region context to set the title and narrow the soft-pack and batch filter flags.
 * LocateRecordCommand runs the base search, and DispatchSearchRequest first fills Results and then
 * strips items listed in AddedStockList, which arrives through a List<StockHeaderDTO> event. Scan
 * and grid selection publish the selected code as a string event and go back, while Cancel
 * publishes null and goes back.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    [Export(typeof(IScanStockLookUpViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public sealed class ScanStockLookUpViewModel : SearchResultsViewModel<StockFilterDTO, StockHeaderDTO>, IScanStockLookUpViewModel, INavigationAware
	{
		private DelegateCommand _scanStockCommand;
		private DelegateCommand _locateRecordCommand;
		private DelegateCommand _cancelCommand;
		private DelegateCommand _gridSelectCommand;
		private string _title;
		private StockFilterDTO scanfilter;
		/// <summary>
		/// Starts empty and is replaced whenever the List&lt;StockHeaderDTO&gt; event calls
		/// AlreadyAddedStocks.
		/// </summary>
		private IEnumerable<StockHeaderDTO> AddedStockList;
		private bool _isFocused;
		/// <summary>
		/// Set whenever the search text changes, so the next locate starts from page 1; paging
		/// without a text change keeps the current page.
		/// </summary>
		private bool _resetSearchToFirstPage;
		/// <summary>
		/// Raised after every completed search, whether or not results remain.
		/// </summary>
		public InteractionRequest<Notification> ScannedCodeValidated
		{
			get;
			private set;
		}
		public override string Title
		{
			get
			{
				return this._title;
			}
		}
		public ICommand ScanStockCommand
		{
			get
			{
				return this._scanStockCommand;
			}
		}
		public ICommand CancelCommand
		{
			get
			{
				return this._cancelCommand;
			}
		}
		public ICommand LocateRecordCommand
		{
			get
			{
				return this._locateRecordCommand;
			}
		}
		public ICommand GridSelectCommand
		{
			get
			{
				return this._gridSelectCommand;
			}
		}
		/// <summary>
		/// The text lives directly in Filter.QuickFind, so it is sent with the search; changing it
		/// re-evaluates whether locate is enabled.
		/// </summary>
		public string SearchText
		{
			get
			{
				return base.Filter.QuickFind;
			}
			set
			{
				if (base.Filter.QuickFind != value)
				{
					base.Filter.QuickFind = value;
					base.RaisePropertyChanged<string>(() => this.SearchText);
					this._locateRecordCommand.RaiseCanExecuteChanged();
					this._resetSearchToFirstPage = true;
				}
			}
		}
		public bool IsFocused
		{
			get
			{
				return this._isFocused;
			}
			set
			{
				if (this._isFocused != value)
				{
					this._isFocused = value;
					base.RaisePropertyChanged<bool>(() => this.IsFocused);
				}
			}
		}
		[ImportingConstructor]
		public ScanStockLookUpViewModel()
		{
			this._scanStockCommand = new DelegateCommand(new Action(this.ScanSelectedStockCommand), new Func<bool>(this.CanScanSelectedStock));
			this._locateRecordCommand = new DelegateCommand(new Action(this.LocateRecCommand), new Func<bool>(this.CanLocateRecord));
			// Grid selection shares the scan action and predicate, so both behave identically.
			this._gridSelectCommand = new DelegateCommand(new Action(this.ScanSelectedStockCommand), new Func<bool>(this.CanScanSelectedStock));
			this.scanfilter = new StockFilterDTO();
			this.AddedStockList = new List<StockHeaderDTO>();
			this._cancelCommand = new DelegateCommand(new Action(this.Cancel));
			this.ScannedCodeValidated = new InteractionRequest<Notification>();
		}
		private bool CanLocateRecord()
		{
			// At least two characters are required: "A" disables locate, "AB" enables it, and a
			// null filter or text disables it.
			return base.Filter != null && base.Filter.QuickFind != null && base.Filter.QuickFind.Length > 1;
		}
		private void LocateRecCommand()
		{
			// The guard throws if the command is executed while its predicate is false.
			if (!this.CanLocateRecord())
			{
				throw new InvalidOperationException();
			}
			// For example, on page 3 editing "AB" to "ABC" resets the filter to page 1, notifies
			// PageNumber and clears the flag before searching.
			if (this._resetSearchToFirstPage)
			{
				base.Filter.PageNumber = 1;
				base.RaisePropertyChanged<int>(() => this.PageNumber);
				this._resetSearchToFirstPage = false;
			}
			base.Search();
		}
		private bool CanScanSelectedStock()
		{
			return base.SelectedResult != null;
		}
		private void ScanSelectedStockCommand()
		{
			if (!this.CanScanSelectedStock())
			{
				throw new InvalidOperationException();
			}
			// UniqueCode is preferred; a null or whitespace UniqueCode falls back to UserCode.
			string msg = string.IsNullOrWhiteSpace(base.SelectedResult.UniqueCode) ? base.SelectedResult.UserCode : base.SelectedResult.UniqueCode;
			base.GoBack();
			base.EventAggregator.GetEvent<CompositePresentationEvent<string>>().Publish(msg);
		}
		private void Cancel()
		{
			// Null on the same string event tells subscribers that no stock was chosen.
			base.EventAggregator.GetEvent<CompositePresentationEvent<string>>().Publish(null);
			base.GoBack();
		}
		private void AlreadyAddedStocks(List<StockHeaderDTO> stocks)
		{
			this.AddedStockList = stocks;
		}
		private void RemoveAlreadyAddedPacks()
		{
			// The matches are copied into a list first because removing from Results while lazily
			// enumerating an Intersect over it would change the collection being enumerated;
			// matching uses StockHeaderDTO equality.
			List<StockHeaderDTO> removeStocks = new List<StockHeaderDTO>(base.Results.Intersect(this.AddedStockList));
			foreach (StockHeaderDTO removeStock in removeStocks)
			{
				base.Results.Remove(removeStock);
			}
			this.NoSearchResults();
		}
		private void NoSearchResults()
		{
			// This fires both when the search found nothing and when every hit was already added;
			// closing the message refocuses the search box.
			if (base.Results == null || base.Results.Count == 0)
			{
				base.RaiseNotificationRequest("Search Results", string.Format("No items with search criteria {0} found in the correct position for this process", this.SearchText), delegate
				{
					this.IsFocused = true;
				});
			}
			this.ScannedCodeValidated.Raise(new Notification());
		}
		/// <summary>
		/// No search runs on arrival; the user must enter text first.
		/// </summary>
		public override bool PerformInitialSearch
		{
			get
			{
				return false;
			}
		}
		protected override void DispatchSearchRequest(Action<SearchEntityResponse<StockHeaderDTO>> callback)
		{
			base.DataService.DispatchRequest<SearchStockRequest, StockSearchResponse>(new SearchStockRequest
			{
				EntityFilter = base.Filter
			}, delegate(StockSearchResponse response)
			{
				// The base callback fills Results first, so the removal below works on the new
				// page of results.
				callback(response);
				this.RemoveAlreadyAddedPacks();
			});
		}
		public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
		{
			this._title = "Stock Search Results";
			// Clearing the text each visit also marks the next search to restart at page 1 when
			// the text was not already empty.
			this.SearchText = string.Empty;
			this.IsFocused = true;
			// The as cast yields null for any other context type, leaving the default title and
			// filter.
			this.scanfilter = (navigationContext.NavigationService.Region.Context as StockFilterDTO);
			base.OnNavigatedToView(navigationContext, delegate
			{
				// The subscription is made only after the base navigation completes, before the
				// caller's callback runs.
				base.EventAggregator.GetEvent<CompositePresentationEvent<List<StockHeaderDTO>>>().Subscribe(new Action<List<StockHeaderDTO>>(this.AlreadyAddedStocks));
				callback();
			});
			if (this.scanfilter != null)
			{
				bool? isSoftPackItem = this.scanfilter.IsSoftPackItem;
				if (isSoftPackItem.HasValue && isSoftPackItem.GetValueOrDefault())
				{
					this._title = "Stock with Batch code Required Search Results ";
					base.Filter.IsSoftPackItem = new bool?(true);
					base.Filter.IsBatchDataRequired = new bool?(false);
				}
				// This check runs second, so when both flags are true the batch-info title and
				// IsBatchDataRequired = true win.
				isSoftPackItem = this.scanfilter.IsBatchDataRequired;
				if (isSoftPackItem.HasValue && isSoftPackItem.GetValueOrDefault())
				{
					this._title = "Stock with Batch Info Search Results";
					base.Filter.IsSoftPackItem = new bool?(true);
					base.Filter.IsBatchDataRequired = new bool?(true);
				}
			}
			// Title has no setter, so the change is raised explicitly after _title is set.
			base.RaisePropertyChanged<string>(() => this.Title);
		}
		protected override void OnSelectedResultChanged()
		{
			base.OnSelectedResultChanged();
			// A selection change re-evaluates both selection-based commands.
			this._scanStockCommand.RaiseCanExecuteChanged();
			this._gridSelectCommand.RaiseCanExecuteChanged();
		}
	}
}
