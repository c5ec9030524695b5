/*
 * CustomRequest holding only AutoclaveTrolleyId; unlike LockAutoclaveTrolleyRequest it has no
 * IsLoadedIntoAutoclave flag, so only the id travels.
 */
namespace SyvaVan.Common.Requests.Autoclave
{
    using System;

    public sealed class UnlockAutoclaveTrolleyRequest : CustomRequest
    {
        #region Constructors

        public UnlockAutoclaveTrolleyRequest()
        {
        }

        #endregion

        #region Properties

        public Guid AutoclaveTrolleyId { get; set; }

        #endregion
    }
}
