/*
 * Adds one ScannedCode string to GetEntityRequest; it is null unless set, and the constructor is
 * empty.
 */
namespace SyvaVan.Common.Requests.Autoclave
{
    public sealed class ScanAutoclaveTrolleyRequest : GetEntityRequest
    {
        #region Constructors

        public ScanAutoclaveTrolleyRequest()
        {
        }

        #endregion

        #region Properties

        public string ScannedCode { get; set; }

        #endregion
    }
}
