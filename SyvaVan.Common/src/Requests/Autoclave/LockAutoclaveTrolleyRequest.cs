/*
 * CustomRequest naming a trolley by AutoclaveTrolleyId plus an IsLoadedIntoAutoclave flag; when
 * unset these are Guid.Empty and false respectively.
 */
namespace SyvaVan.Common.Requests.Autoclave
{
    using System;

    public sealed class LockAutoclaveTrolleyRequest : CustomRequest
    {
        #region Constructors

        public LockAutoclaveTrolleyRequest()
        {
        }

        #endregion

        #region Properties

        public Guid AutoclaveTrolleyId { get; set; }

        public bool IsLoadedIntoAutoclave { get; set; }

        #endregion
    }
}
