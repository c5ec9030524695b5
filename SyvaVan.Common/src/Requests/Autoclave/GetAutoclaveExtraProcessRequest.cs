/*
 * Sealed GetEntityRequest with only an empty constructor, so its type alone distinguishes it.
 */
namespace SyvaVan.Common.Requests.Autoclave
{
    public sealed class GetAutoclaveExtraProcessRequest : GetEntityRequest
    {
        #region Constructors

        public GetAutoclaveExtraProcessRequest()
        {
        }

        #endregion
    }
}
