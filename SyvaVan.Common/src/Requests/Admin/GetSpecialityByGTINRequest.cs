/*
 * CustomRequest carrying one GTINCode string, which is null unless the caller sets it.
 */
namespace SyvaVan.Common.Requests.Admin
{
    public sealed class GetSpecialityByGTINRequest : CustomRequest
    {
        #region Properties

        public string GTINCode { get; set; }

        #endregion
    }
}
