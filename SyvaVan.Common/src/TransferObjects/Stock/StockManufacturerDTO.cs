using Agatha.Common;
using System.Linq;

namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Base class for stock manufacturer
    /// </summary>
    public abstract class StockManufacturerDTO : ActivatableObject
    {
        #region Constructors



        #endregion

        /// <summary>New description</summary>
        public string Description { get; set; }


        /// <summary>Core code from CSSR</summary>
        public string CoreCode { get; set; }
    }
}
