/*
 * Edits the search filter for stock images. Its properties read and write fields of the base
 * class's Filter, a StockImageFilterDTO, so that DTO holds all of the filter state. Each setter
 * raises change notification only when the value actually changes. The description and unique-code
 * properties match those of the document filter, and the document-specific fields are replaced by
 * an image name.
 */
using System;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.TransferObjects.Stock;


namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
    [Export(typeof(IStockImageManagementFilterViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class StockImageManagementFilterViewModel : EditFilterSearchViewModel<StockImageFilterDTO>, IStockImageManagementFilterViewModel
    {

        #region Constructors

        [ImportingConstructor]
        public StockImageManagementFilterViewModel()
        {

        }
        #endregion

        #region Properties
        /// <summary>
        /// Fixed caption that is not stored in the filter.
        /// </summary>
        public string Title
        {
            get { return "Stock Image Filter"; }
        }
        /// <summary>
        /// Reads through to Filter, so Filter must exist before the view binds to it.
        /// </summary>
        public string Description
        {
            get
            {
                return Filter.StockDescription;
            }
            set
            {
                if (Filter.StockDescription != value)
                {
                    Filter.StockDescription = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }
        /// <summary>
        /// Maps to Filter.ImageName.
        /// </summary>
        public string ImageName
        {
            get
            {
                return Filter.ImageName;
            }
            set
            {
                if (Filter.ImageName != value)
                {
                    Filter.ImageName = value;
                    RaisePropertyChanged(() => ImageName);
                }
            }
        }
        /// <summary>
        /// Maps to Filter.StockCode.
        /// </summary>
        public string UniqueCode
        {
            get
            {
                return Filter.StockCode;
            }
            set
            {
                if (Filter.StockCode != value)
                {
                    Filter.StockCode = value;
                    RaisePropertyChanged(() => UniqueCode);
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Adds nothing beyond the base initialization, since this filter has no lookup lists.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
        }


        /// <summary>
        /// Hands the base-created filter to the caller unchanged.
        /// </summary>
        protected override void CreateDefaultFilter(Action<StockImageFilterDTO> callback)
        {
            base.CreateDefaultFilter((filter) =>
            {
                callback(filter);
            });
        }
        #endregion
    }
}
