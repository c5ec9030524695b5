/*
 * Sealed RecoverEntityRequest whose empty constructor adds nothing to the base class.
 */
namespace SyvaVan.Common.Requests.Autoclave
{
    public sealed class RecoverAutoclaveRequest : RecoverEntityRequest
    {
        #region Constructors

        public RecoverAutoclaveRequest()
        {
        }

        #endregion
    }
}
