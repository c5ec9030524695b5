/*
 * Sealed GetEntityRequest subtype with an empty constructor and no members of its own.
 */
namespace SyvaVan.Common.Requests.Autoclave
{
    public sealed class GetAutoclaveHeaderRequest : GetEntityRequest
    {
        #region Constructors

        public GetAutoclaveHeaderRequest()
        {
        }

        #endregion
    }
}
