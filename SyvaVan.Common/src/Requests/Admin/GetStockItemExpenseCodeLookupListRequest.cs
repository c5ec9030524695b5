using Agatha.Common;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Stock item expense code list, cached on the client for 24 hours.
    /// </summary>
    [EnableClientResponseCaching(Region = "LookupsClient", Hours = 24)]
    public sealed class GetStockItemExpenseCodeLookupListRequest : GetLookupListRequest
    {
        public override LookupTypeEnum LookupType { get { return LookupTypeEnum.StockItemExpenseCode; } }
    }
}
