/*
 * Filter popup for supplier searches, where each property reads and writes a field on Filter and
 * raises a change notification only when the value actually changes. MaximumRecordsPerPage maps to
 * Filter.PageSize rather than a same-named field. The supplier management screen opens this view
 * through its FilterCommand and passes its current Filter as navigation data.
 */
namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    using System.ComponentModel.Composition;
    using Microsoft.Practices.Prism.Regions;

    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Stock;

    [Export(typeof(IStockSupplierFilterViewModel))]
    public class StockSupplierFilterViewModel : EditFilterSearchViewModel<StockSupplierFilterDTO>, IStockSupplierFilterViewModel
    {
        #region Constructors and Destructors

        [ImportingConstructor]
        public StockSupplierFilterViewModel()
        {
        }

        #endregion // Constructors and Destructors


        #region IStockSupplierFilterViewModel Properties

        /// <summary>
        /// Fixed text that does not depend on the filter's state.
        /// </summary>
        public string Title
        {
            get
            {
                return "Stock Supplier Filter";
            }
        }

        /// <summary>
        /// Reads and writes Filter directly, so edits land in the filter object immediately rather
        /// than being staged.
        /// </summary>
        public bool IncludeInactive
        {
            get
            {
                return this.Filter.IncludeInactive;
            }

            set
            {
                if (this.Filter.IncludeInactive != value)
                {
                    this.Filter.IncludeInactive = value;
                    this.RaisePropertyChanged(() => this.IncludeInactive);
                }
            }
        }


        public string Description
        {
            get
            {
                return this.Filter.Description;
            }

            set
            {
                if (this.Filter.Description != value)
                {
                    this.Filter.Description = value;
                    this.RaisePropertyChanged(() => this.Description);
                }
            }
        }

        public string CoreCode
        {
            get
            {
                return this.Filter.CoreCode;
            }

            set
            {
                if (this.Filter.CoreCode != value)
                {
                    this.Filter.CoreCode = value;
                    this.RaisePropertyChanged(() => this.CoreCode);
                }
            }
        }

        /// <summary>
        /// Exposed under a different name from the DTO's PageSize, which is the field it reads and
        /// writes.
        /// </summary>
        public int MaximumRecordsPerPage
        {
            get
            {
                return this.Filter.PageSize;
            }

            set
            {
                if (this.Filter.PageSize != value)
                {
                    this.Filter.PageSize = value;
                    this.RaisePropertyChanged(() => this.MaximumRecordsPerPage);
                }
            }
        }



        #endregion // IStockSupplierFilterViewModel Properties
    }
}
