/*
 * Search request typed on AutoclaveTrolleyFilterDTO; the empty constructor adds no setup beyond
 * what the base class does.
 */
namespace SyvaVan.Common.Requests.Autoclave
{
    using SyvaVan.Common.TransferObjects.Autoclave;

    public sealed class GetActiveAutoclaveTrolleyRequest : SearchEntityRequest<AutoclaveTrolleyFilterDTO>
    {
        #region Constructors

        public GetActiveAutoclaveTrolleyRequest()
        {
        }

        #endregion
    }
}
