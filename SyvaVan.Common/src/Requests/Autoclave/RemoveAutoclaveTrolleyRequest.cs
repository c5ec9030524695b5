/*
 * RemoveEntityRequest plus a DeactivationReason string; it stays null unless set, and the
 * constructor adds no setup.
 */
namespace SyvaVan.Common.Requests.Autoclave
{
    public sealed class RemoveAutoclaveTrolleyRequest : RemoveEntityRequest
    {
        #region Constructors

        public RemoveAutoclaveTrolleyRequest()
        {
        }

        #endregion

        #region Properties

        public string DeactivationReason { get; set; }

        #endregion
    }
}
