/*
 * GetEntityRequest extended with two flags, isUnloading and isRefresh, both false unless set; they
 * are independent, so both may be true together.
 */
namespace SyvaVan.Common.Requests.Autoclave
{
    public sealed class GetAutoclaveLoadRequest : GetEntityRequest
    {
        #region Constructors

        public GetAutoclaveLoadRequest()
        {
        }

        #endregion

        #region Properties

        public bool isUnloading { get; set; }

        public bool isRefresh { get; set; }

        #endregion
    }
}
