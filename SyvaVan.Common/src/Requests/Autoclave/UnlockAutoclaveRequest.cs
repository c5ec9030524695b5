/*
 * CustomRequest with one AutoclaveId; it has the same shape as LockAutoclaveRequest, so only the
 * type tells the two apart.
 */
namespace SyvaVan.Common.Requests.Autoclave
{
    using System;

    public sealed class UnlockAutoclaveRequest : CustomRequest
    {
        #region Constructors

        public UnlockAutoclaveRequest()
        {
        }

        #endregion

        #region Properties

        public Guid AutoclaveId { get; set; }

        #endregion
    }
}
