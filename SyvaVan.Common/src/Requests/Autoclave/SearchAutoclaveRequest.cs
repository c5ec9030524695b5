/*
 * Search request typed on AutoclaveFilterDTO; its explicit constructor is empty, adding nothing to
 * the base.
 */
namespace SyvaVan.Common.Requests.Autoclave
{
    using SyvaVan.Common.TransferObjects.Autoclave;

    public sealed class SearchAutoclaveRequest : SearchEntityRequest<AutoclaveFilterDTO>
    {
        #region Constructors

        public SearchAutoclaveRequest()
        {
        }

        #endregion
    }
}
