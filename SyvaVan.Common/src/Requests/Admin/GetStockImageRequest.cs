/*
 * Single-entity stock image request; IgnoreResizeOption, false by default, asks for full size when
 * true.
 */
namespace SyvaVan.Common.Requests.Admin
{
    public sealed class GetStockImageRequest : GetEntityRequest
    {
        #region Properties

        public bool IgnoreResizeOption { get; set; }

        #endregion
    }
}
