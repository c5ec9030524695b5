/*
 * Sealed RecoverEntityRequest subtype with an empty constructor and no members of its own.
 */
namespace SyvaVan.Common.Requests.Autoclave
{
    public sealed class RecoverAutoclaveTrolleyRequest : RecoverEntityRequest
    {
        #region Constructors

        public RecoverAutoclaveTrolleyRequest()
        {
        }

        #endregion
    }
}
