/*
 * Save request whose payload type is AutoclaveExtraProcessDTO; the empty constructor adds no setup
 * beyond the base class.
 */
namespace SyvaVan.Common.Requests.Autoclave
{
    using SyvaVan.Common.TransferObjects.Autoclave;

    public sealed class SaveAutoclaveExtraProcessRequest : SaveEntityRequest<AutoclaveExtraProcessDTO>
    {
        #region Constructors

        public SaveAutoclaveExtraProcessRequest()
        {
        }

        #endregion
    }
}
