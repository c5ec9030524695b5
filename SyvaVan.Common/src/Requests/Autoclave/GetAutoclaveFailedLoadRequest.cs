/*
 * Adds only an empty constructor to GetEntityRequest; the request type itself is its identity.
 */
namespace SyvaVan.Common.Requests.Autoclave
{
    public sealed class GetAutoclaveFailedLoadRequest : GetEntityRequest
    {
        #region Constructors

        public GetAutoclaveFailedLoadRequest()
        {
        }

        #endregion
    }
}
