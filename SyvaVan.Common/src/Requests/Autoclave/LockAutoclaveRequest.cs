/*
 * CustomRequest identifying one autoclave by AutoclaveId; an unset id is Guid.Empty rather than
 * null, since Guid is a value type.
 */
namespace SyvaVan.Common.Requests.Autoclave
{
    using System;

    public sealed class LockAutoclaveRequest : CustomRequest
    {
        #region Constructors

        public LockAutoclaveRequest()
        {
        }

        #endregion

        #region Properties

        public Guid AutoclaveId { get; set; }

        #endregion
    }
}
