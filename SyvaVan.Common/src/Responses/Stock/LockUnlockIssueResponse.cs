/*
 * Returns the issue's lock state alongside the shared status fields.
 */
namespace SyvaVan.Common.Responses.Stock
{
    public sealed class LockUnlockIssueResponse : CustomResponse
    {
        public bool IsLocked { get; set; }
    }
}
