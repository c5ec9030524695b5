/*
 * Kinds of comment text, numbered 0 to 9 with explicit values, ReasonDetail being the zero
 * default.
 */
namespace SyvaVan.Common.Enums
{
    public enum CommentTypeEnum
    {
        ReasonDetail = 0,
        RootCauseDetail = 1,
        ImmediateAction = 2,
        CorrectiveAction = 3,
        PreventativeAction = 4,
        Effectiveness = 5,
        ConcessionDetails = 6,
        MiscellaneousNote = 7,
        SignOffComment = 8,
        ReinstatementReason = 9
    }
}
