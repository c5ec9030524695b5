/*
 * Binds SearchEntityRequest to AutoclaveTrolleyFilterDTO as its type argument; the empty
 * constructor adds no setup beyond the base.
 */
namespace SyvaVan.Common.Requests.Autoclave
{
    using SyvaVan.Common.TransferObjects.Autoclave;

    public sealed class SearchAutoclaveTrolleyRequest : SearchEntityRequest<AutoclaveTrolleyFilterDTO>
    {
        #region Constructors

        public SearchAutoclaveTrolleyRequest()
        {
        }

        #endregion
    }
}
