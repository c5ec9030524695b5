/*
 * Save request typed on ProcessPackAutoclaveTrolleyDTO from the Inventory transfer objects; its
 * explicit constructor does nothing extra.
 */
namespace SyvaVan.Common.Requests.Autoclave
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class SaveAutoclaveTrolleyPackRequest : SaveEntityRequest<ProcessPackAutoclaveTrolleyDTO>
    {
        #region Constructors

        public SaveAutoclaveTrolleyPackRequest()
        {
        }

        #endregion
    }
}
