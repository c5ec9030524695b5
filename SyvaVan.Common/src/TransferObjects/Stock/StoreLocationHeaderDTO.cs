using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Description of StoreLocationHeaderDTO.
    /// </summary>
    public sealed class StoreLocationHeaderDTO : StoreLocationDTO
    {

        /// <summary>Summary column of store location win drop down</summary>
        public string StoreLocation { get; set; }
    }
}
