/*
 * CustomRequest with one IncludeInactiveRecords flag, false by default, so callers opt in by
 * setting it to true; the constructor is empty.
 */
namespace SyvaVan.Common.Requests.Autoclave
{
    public sealed class GetAllAutoclaveTrolleyRequest : CustomRequest
    {
        #region Constructors

        public GetAllAutoclaveTrolleyRequest()
        {
        }

        #endregion

        #region Properties

        public bool IncludeInactiveRecords { get; set; }

        #endregion
    }
}
