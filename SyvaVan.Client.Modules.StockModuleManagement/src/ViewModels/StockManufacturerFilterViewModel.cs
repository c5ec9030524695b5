/*
 * Holds the search criteria for the stock manufacturer list. Each property reads and writes one
 * field of the base class's Filter DTO and raises change notification only when the value changes.
 * MaximumRecordsPerPage is the Filter's PageSize under another name, and Title is fixed text.
 */
#region

using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Stock;

#endregion

namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    [Export(typeof(IStockManufacturerFilterViewModel))]
    public class StockManufacturerFilterViewModel : EditFilterSearchViewModel<StockManufacturerFilterDTO>,
        IStockManufacturerFilterViewModel
    {

        /// <summary>
        /// The constructor imports nothing, so MEF builds this with no dependencies; Filter comes
        /// from the base class.
        /// </summary>
        [ImportingConstructor]
        public StockManufacturerFilterViewModel()
        {

        }

        public string Title
        {
            get { return "Stock Manufacturer Filter"; }
        }

        public bool IncludeInactive
        {
            get { return Filter.IncludeInactive; }
            set
            {
                // As in the other properties, an equal value leaves Filter untouched and raises no
                // notification.
                if (Filter.IncludeInactive != value)
                {
                    Filter.IncludeInactive = value;
                    RaisePropertyChanged(() => IncludeInactive);
                }
            }
        }

        public string Description
        {
            get { return Filter.Description; }
            set
            {
                if (Filter.Description != value)
                {
                    Filter.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        public string CoreCode
        {
            get
            {
                return Filter.CoreCode;
            }
            set
            {
                if (Filter.CoreCode != value)
                {
                    Filter.CoreCode = value;
                    RaisePropertyChanged(() => CoreCode);
                }
            }
        }

        /// <summary>
        /// The bound page size is stored as Filter.PageSize: setting 50 writes 50 there and raises
        /// notification under the name MaximumRecordsPerPage, not PageSize.
        /// </summary>
        public int MaximumRecordsPerPage
        {
            get { return Filter.PageSize; }
            set
            {
                if (Filter.PageSize != value)
                {
                    Filter.PageSize = value;
                    RaisePropertyChanged(() => MaximumRecordsPerPage);
                }
            }
        }
    }
}
