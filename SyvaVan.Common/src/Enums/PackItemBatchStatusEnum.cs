/*
 * Batch statuses of a pack item, numbered implicitly from zero: NotRequired is 0,
 * RequiredBatchAdded is 4 and BatchNumberChecked is 5, and inserting a member shifts all later
 * values.
 */
namespace SyvaVan.Common.Enums
{
    public enum PackItemBatchStatusEnum
    {
        NotRequired,
        NotRequiredConfirmed,
        NotRequiredBatchAdded,
        RequiredOutstanding,
        RequiredBatchAdded,

        // Members the client's screens of other versions name.
        BatchNumberChecked,
        BatchNumberRequiredChecked,
        BatchNumberRequiredUnchecked,
        Checked,
        OutOfStock,
        Partial,
        Substituted,
        Unchecked
    }
}
