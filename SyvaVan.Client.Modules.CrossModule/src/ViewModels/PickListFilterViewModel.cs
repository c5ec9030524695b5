/*
 * Exposes the fields of a stock issue filter as bindable properties for a pick list filter screen,
 * and loads the stock area locations that can be offered as issue locations. Each filter property
 * reads and writes straight through to the base class's Filter object, so edits land directly in
 * the filter that the base search uses. Change notification is raised only when the new value
 * differs from the current one. InitViewData runs the base setup and then requests the locations,
 * and the response replaces IssueLocationList through its setter.
 */
namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    using Client.Infrastructure.ViewModels;
    using Common.Requests.Stock;
    using Common.Responses.Stock;
    using Common.TransferObjects.Stock;
    using Infrastructure.Services;
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq.Expressions;

    /// <summary>
    /// MEF export under the interface contract, so any import of IPickListFilterViewModel receives
    /// this class.
    /// </summary>
    [Export(typeof(IPickListFilterViewModel))]
    public class PickListFilterViewModel : EditFilterSearchViewModel<StockIssueFilterDTO>,
        IPickListFilterViewModel
    {
        /// <summary>
        /// Backing store for IssueLocationList; it stays null until the location response has been
        /// handled.
        /// </summary>
        private ObservableCollection<StockAreaLocationHeaderDTO> _issueLocationList;

        [ImportingConstructor]
		public PickListFilterViewModel()
        {
        }

        public string Title
        {
            get { return "Pick List Filter"; }
        }

        public bool IncludeInactive
        {
            get { return this.Filter.IncludeInactive; }

            set
            {
                if (this.Filter.IncludeInactive != value)
                {
                    this.Filter.IncludeInactive = value;
                    this.RaisePropertyChanged(() => IncludeInactive);
                }
            }
        }

        public string UniqueCode
        {
            get { return this.Filter.UniqueCode; }

            set
            {
                if (this.Filter.UniqueCode != value)
                {
                    this.Filter.UniqueCode = value;
                    this.RaisePropertyChanged(() => UniqueCode);
                }
            }
        }

        public Guid? ToLocationId
        {
            get { return this.Filter.ToLocationId; }

            set
            {
                if (this.Filter.ToLocationId != value)
                {
                    this.Filter.ToLocationId = value;
                    this.RaisePropertyChanged(() => ToLocationId);
                }
            }
        }

        /// <summary>
        /// Maps to Filter.PageSize, so the records-per-page choice travels inside the filter.
        /// </summary>
        public int MaximumRecordsPerPage
        {
            get { return Filter.PageSize; }

            set
            {
                if (Filter.PageSize != value)
                {
                    Filter.PageSize = value;
                    this.RaisePropertyChanged(() => MaximumRecordsPerPage);
                }
            }
        }

        /// <summary>
        /// The != comparison on bool? treats null as its own value, so a change from null to false
        /// still notifies.
        /// </summary>
        public bool? IncludeIssued
        {
            get { return this.Filter.IncludeIssued; }

            set
            {
                if (this.Filter.IncludeIssued != value)
                {
                    this.Filter.IncludeIssued = value;
                    this.RaisePropertyChanged(() => IncludeIssued);
                }
            }
        }

        public ObservableCollection<StockAreaLocationHeaderDTO> IssueLocationList
        {
            get { return this._issueLocationList; }

            set
            {
                if (this._issueLocationList != value)
                {
                    this._issueLocationList = value;
                    this.RaisePropertyChanged(() => IssueLocationList);
                }
            }
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            // The callback wraps response.Entities in a new collection rather than filling the old
            // one, so the setter sees a new reference and raises change notification.
            DataService.DispatchRequest<GetStockAreaLocationsRequest, StockAreaLocationListResponse>(new GetStockAreaLocationsRequest(),
                response => { IssueLocationList = new ObservableCollection<StockAreaLocationHeaderDTO>(response.Entities); });
        }
    }
}
