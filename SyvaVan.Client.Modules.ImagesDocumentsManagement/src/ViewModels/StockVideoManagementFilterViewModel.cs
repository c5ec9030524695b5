/*
 * Backs the stock video filter popup. Three text properties write straight through to the shared
 * filter DTO under different names: Description to StockDescription, VideoTitle to Title and
 * UniqueCode to StockCode. Each raises change notification only when the value actually changes.
 * The default filter comes from the base unchanged.
 */
namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
    using System;

    using System.ComponentModel.Composition;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Inventory;

    [Export(typeof(IStockVideoManagementFilterViewModel)), Microsoft.Practices.Prism.Regions.RegionMemberLifetime(KeepAlive = false)]
    public class StockVideoManagementFilterViewModel : EditFilterSearchViewModel<StockVideoFilterDTO>, IStockVideoManagementFilterViewModel
    {
        [ImportingConstructor]
        public StockVideoManagementFilterViewModel()
        {
            
        }

        public string Title
        {
            // A fixed text with no setter, so it never raises change notification.
            get { return "Stock Video Filter"; }
        }       

        public string Description
        {
            get { return Filter.StockDescription; }
            set
            {
                if (Filter.StockDescription != value)
                {
                    Filter.StockDescription = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        public string VideoTitle
        {
            get { return Filter.Title; }
            set
            {
                if (Filter.Title != value)
                {
                    Filter.Title = value;
                    RaisePropertyChanged(() => VideoTitle);
                }
            }
        }

        public string UniqueCode
        {
            get { return Filter.StockCode; }
            set
            {
                if (Filter.StockCode != value)
                {
                    Filter.StockCode = value;
                    RaisePropertyChanged(() => UniqueCode);
                }
            }
        }

        protected override void CreateDefaultFilter(Action<StockVideoFilterDTO> callback)
        {
            base.CreateDefaultFilter((StockVideoFilterDTO filter) =>
            {
                // The callback receives the base class's default filter as is, with no fields
                // preset here.
                callback(filter);
            });
        }        
    }
}
