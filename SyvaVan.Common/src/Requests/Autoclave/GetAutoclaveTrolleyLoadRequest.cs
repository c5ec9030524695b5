/*
 * Adds no data to GetEntityRequest; the empty constructor does nothing beyond the base.
 */
namespace SyvaVan.Common.Requests.Autoclave
{
    public sealed class GetAutoclaveTrolleyLoadRequest : GetEntityRequest
    {
        #region Constructors

        public GetAutoclaveTrolleyLoadRequest()
        {
        }

        #endregion
    }
}
