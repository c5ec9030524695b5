/*
 * Fetches a production summary from the data service and shows it as three lists, each sorted by
 * DisplayOrder. Navigating to the view runs the fetch, and RefreshCommand runs the same fetch
 * again. A successful response replaces AllCounts, PriorityCounts and NonPriorityCounts with new
 * collections and re-announces LastRefreshDate so bound views read the time again. Activating the
 * view publishes ForceCheckSession and deactivating it publishes CanCheckSession on the shared
 * SessionUserControlEvent.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// KeepAlive = false lets Prism drop this view model from its region once it is deactivated
    /// rather than keeping it alive.
    /// </summary>
    [Export(typeof(IProductionSummaryViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public class PackLocationSummaryViewModel : NavigationAwareViewModel, IProductionSummaryViewModel, INavigationAwareViewModel, INavigationAware
	{
		private DelegateCommand _refreshCommand;
		private ObservableCollection<ProductionSummaryDTO> _results;
		private ObservableCollection<ProductionSummaryDTO> _allCounts;
		private ObservableCollection<ProductionSummaryDTO> _priorityCounts;
		private ObservableCollection<ProductionSummaryDTO> _nonPriorityCounts;
		public ICommand RefreshCommand
		{
			get
			{
				return this._refreshCommand;
			}
		}
		public string Title
		{
			get
			{
				return "Production Summary";
			}
		}
		public ObservableCollection<ProductionSummaryDTO> Results
		{
			get
			{
				return this._results;
			}
			set
			{
				// Only a different collection reference raises a change, so assigning the same
				// instance again does nothing.
				if (this._results != value)
				{
					this._results = value;
					base.RaisePropertyChanged<ObservableCollection<ProductionSummaryDTO>>(() => this.Results);
				}
			}
		}
		public ObservableCollection<ProductionSummaryDTO> AllCounts
		{
			get
			{
				return this._allCounts;
			}
			set
			{
				if (this._allCounts != value)
				{
					this._allCounts = value;
					base.RaisePropertyChanged<ObservableCollection<ProductionSummaryDTO>>(() => this.AllCounts);
				}
			}
		}
		public ObservableCollection<ProductionSummaryDTO> PriorityCounts
		{
			get
			{
				return this._priorityCounts;
			}
			set
			{
				if (this._priorityCounts != value)
				{
					this._priorityCounts = value;
					base.RaisePropertyChanged<ObservableCollection<ProductionSummaryDTO>>(() => this.PriorityCounts);
				}
			}
		}
		public ObservableCollection<ProductionSummaryDTO> NonPriorityCounts
		{
			get
			{
				return this._nonPriorityCounts;
			}
			set
			{
				if (this._nonPriorityCounts != value)
				{
					this._nonPriorityCounts = value;
					base.RaisePropertyChanged<ObservableCollection<ProductionSummaryDTO>>(() => this.NonPriorityCounts);
				}
			}
		}
		/// <summary>
		/// The time is computed on every read, not stored, so it only reflects a refresh because
		/// GetSummary raises this property after a successful response.
		/// </summary>
		public string LastRefreshDate
		{
			get
			{
				return "Last Refreshed At: " + base.GetCurrentDateAndTimeInRegion().ToLongTimeString();
			}
		}
		[ImportingConstructor]
		public PackLocationSummaryViewModel()
		{
			// No can-execute predicate is given, so refresh is always enabled.
			this._refreshCommand = new DelegateCommand(new Action(this.GetSummary));
		}
		private void GetSummary()
		{
			// The request has no parameters; on a failed response nothing is assigned, so the
			// previous lists and time stay on screen.
			base.DataService.DispatchRequest<GetProductionSummaryRequest, ProductionSummaryResponse>(new GetProductionSummaryRequest(), delegate(ProductionSummaryResponse response)
			{
				if (response.IsSuccess)
				{
					// New collections are built instead of clearing the old ones so each setter
					// sees a new reference and notifies; for example, DisplayOrder values 3, 1, 2
					// appear as 1, 2, 3.
					this.AllCounts = new ObservableCollection<ProductionSummaryDTO>(from x in response.AllCounts
					orderby x.DisplayOrder
					select x);
					this.PriorityCounts = new ObservableCollection<ProductionSummaryDTO>(from x in response.PriorityCounts
					orderby x.DisplayOrder
					select x);
					this.NonPriorityCounts = new ObservableCollection<ProductionSummaryDTO>(from x in response.NonPriorityCounts
					orderby x.DisplayOrder
					select x);
					base.RaisePropertyChanged<string>(() => this.LastRefreshDate);
				}
			});
		}
		public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
		{
			base.OnNavigatedToView(navigationContext, callback);
			// The base navigation handling runs before the fetch is dispatched.
			this.GetSummary();
		}
		protected override void OnViewActivated()
		{
			base.OnViewActivated();
			base.EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.ForceCheckSession);
		}
		protected override void OnViewDeactivated()
		{
			// The event is published before the base deactivation runs, the reverse of the
			// activation order.
			base.EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.CanCheckSession);
			base.OnViewDeactivated();
		}
	}
}
