/*
 * CustomRequest with a single IncludeInactiveRecords flag; left unset it is false, so callers must
 * set it to true to opt in.
 */
namespace SyvaVan.Common.Requests.Autoclave
{
    public sealed class GetAllAutoclaveRequest : CustomRequest
    {
        #region Constructors

        public GetAllAutoclaveRequest()
        {
        }

        #endregion

        #region Properties

        public bool IncludeInactiveRecords { get; set; }

        #endregion
    }
}
