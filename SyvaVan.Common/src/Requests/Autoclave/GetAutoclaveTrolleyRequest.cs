/*
 * Sealed GetEntityRequest with only an empty constructor, so its type is its distinguishing
 * content.
 */
namespace SyvaVan.Common.Requests.Autoclave
{
    public sealed class GetAutoclaveTrolleyRequest : GetEntityRequest
    {
        #region Constructors

        public GetAutoclaveTrolleyRequest()
        {
        }

        #endregion
    }
}
