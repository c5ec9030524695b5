/*
 * Returns a lock state flag alongside the shared status fields.
 */
namespace SyvaVan.Common.Responses.Washer
{
    public sealed class LockUnlockResponse : CustomResponse
    {
        public bool IsLocked { get; set; }
    }
}
