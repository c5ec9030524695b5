/*
 * GetEntityRequest plus a ScannedCode string, null until assigned; the constructor does nothing
 * beyond the base class.
 */
namespace SyvaVan.Common.Requests.Autoclave
{
    public sealed class ScanAutoclaveRequest : GetEntityRequest
    {
        #region Constructors

        public ScanAutoclaveRequest()
        {
        }

        #endregion

        #region Properties

        public string ScannedCode { get; set; }

        #endregion
    }
}
