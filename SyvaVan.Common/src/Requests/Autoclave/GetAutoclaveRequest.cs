/*
 * Sealed GetEntityRequest subtype whose empty constructor adds nothing to the base.
 */
namespace SyvaVan.Common.Requests.Autoclave
{
    public sealed class GetAutoclaveRequest : GetEntityRequest
    {
        #region Constructors

        public GetAutoclaveRequest()
        {
        }

        #endregion
    }
}
