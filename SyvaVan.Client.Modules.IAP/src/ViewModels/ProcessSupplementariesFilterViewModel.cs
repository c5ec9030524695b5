/*
 * Exposes a pack filter's page size, washer, cycle number and manual-wash flag as bindable
 * properties that read and write the base class's Filter object directly, raising change
 * notification only when the value really differs. When view data is initialised, the class asks
 * the imported lookups service for the washer list. It replaces WasherNames with a new observable
 * collection when the callback arrives, so a bound washer selector fills in asynchronously.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Washer;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    [Export(typeof(IProcessSupplementariesFilterViewModel))]
    public class ProcessSupplementariesFilterViewModel : EditFilterSearchViewModel<NvalneNixablePackFilterDTO>,
        IProcessSupplementariesFilterViewModel
    {
        private readonly ILookupsDataService _dataService;

        public string Title
        {
            get { return "Process Supplementaries Filter"; }
        }

        [ImportingConstructor]
        public ProcessSupplementariesFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
        }

        /// <summary>
        /// There is no backing field: the Filter object is the only store, so a view binding and
        /// the search it drives always see the same page size.
        /// </summary>
        public int MaximumRecordsPerPage
        {
            get { return this.Filter.PageSize; }
            set
            {
                if (this.Filter.PageSize != value)
                {
                    this.Filter.PageSize = value;
                    this.RaisePropertyChanged(() => this.MaximumRecordsPerPage);
                }
            }
        }

        /// <summary>
        /// The lifted != on Guid? treats null and a value as different, so clearing the washer
        /// selection still writes to the filter and raises the notification.
        /// </summary>
        public System.Guid? WasherId
        {
            get { return this.Filter.WasherId; }
            set
            {
                if (this.Filter.WasherId != value)
                {
                    this.Filter.WasherId = value;
                    this.RaisePropertyChanged(() => this.WasherId);
                }
            }
        }

        public long? CycleNumber
        {
            get { return this.Filter.CycleNumber; }
            set
            {
                if (this.Filter.CycleNumber != value)
                {
                    this.Filter.CycleNumber = value;
                    this.RaisePropertyChanged(() => this.CycleNumber);
                }
            }
        }

        public bool? IsManualWash
        {
            get { return this.Filter.IsManualWash; }
            set
            {
                if (this.Filter.IsManualWash != value)
                {
                    this.Filter.IsManualWash = value;
                    this.RaisePropertyChanged(() => this.IsManualWash);
                }
            }
        }

        private ObservableCollection<WasherHeaderDTO> _washerNames;
        /// <summary>
        /// The whole collection is replaced rather than refilled, so the WasherNames change
        /// notification is what makes the view rebind.
        /// </summary>
        public ObservableCollection<WasherHeaderDTO> WasherNames
        {
            get { return this._washerNames; }
            set
            {
                if (this._washerNames != value)
                {
                    this._washerNames = value;
                    this.RaisePropertyChanged(() => this.WasherNames);
                }
            }
        }
       
        protected override void InitViewData()
        {
            // Base initialisation runs first. The washer list is then requested asynchronously,
            // and the false argument is passed through as given.
            base.InitViewData();

            _dataService.GetAllWasherList(list =>
            {
                WasherNames = new ObservableCollection<WasherHeaderDTO>(list);
            }, false);
        }
    }
}
