/*
 * GetEntityRequest carrying a ScannedCode string and two independent skip flags, one for the
 * autoclave scan and one for the trolley scan, both false unless set.
 */
namespace SyvaVan.Common.Requests.Autoclave
{
    public sealed class ScanAutoclaveAreaRequest : GetEntityRequest
    {
        #region Constructors

        public ScanAutoclaveAreaRequest()
        {
        }

        #endregion

        #region Properties

        public string ScannedCode { get; set; }

        public bool IsSkipAutoclaveScan { get; set; }

        public bool IsSkipAutoclaveTrolleyScan { get; set; }

        #endregion
    }
}
