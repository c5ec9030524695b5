/*
 * Save request typed on ProcessPackAutoclaveDTO from the Inventory transfer objects; the
 * constructor is empty.
 */
namespace SyvaVan.Common.Requests.Autoclave
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class SaveAutoclavePackRequest : SaveEntityRequest<ProcessPackAutoclaveDTO>
    {
        #region Constructors

        public SaveAutoclavePackRequest()
        {
        }

        #endregion
    }
}
