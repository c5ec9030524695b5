/*
 * A CustomRequest with no data of its own, so only its type tells it apart.
 */
namespace SyvaVan.Common.Requests.Admin
{
    public sealed class GetAllHosptialBySiteRequest : CustomRequest
    {
        #region Constructors

        public GetAllHosptialBySiteRequest()
        {
        }

        #endregion
    }
}
