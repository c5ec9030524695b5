/*
 * Search request typed on ActiveAutoclaveFilterDTO; its explicit constructor is empty, so
 * construction does nothing beyond the base.
 */
namespace SyvaVan.Common.Requests.Autoclave
{
    using SyvaVan.Common.TransferObjects.Autoclave;

    public sealed class ActiveAutoclavesRequest : SearchEntityRequest<ActiveAutoclaveFilterDTO>
    {
        #region Constructors

        public ActiveAutoclavesRequest()
        {
        }

        #endregion
    }
}
