/*
 * Validates a patient's theatre selection, and every check sits in the Basic rule set. A theatre
 * is always required, and a 1–50 character comment is required only when the DTO flags the comment
 * as required.
 */
#region

using FluentValidation;
using SyvaVan.Common.TransferObjects.Theatre;

#endregion

namespace SyvaVan.Common.Validation.Theatre
{
    public sealed class TheatreSelectionValidator : AbstractValidator<PatientTheatreDTO>
    {
        #region Constructor

        public TheatreSelectionValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
                                                      {
                                                          RuleFor(e => e.TheatreId).NotEmpty();

                                                          // When IsCommentRequired is false, Comment is not
                                                          // checked at all, so any value passes.
                                                          When(e => e.IsCommentRequired,
                                                               () => RuleFor(e => e.Comment).NotEmpty().Length(1, 50));
                                                      });
        }

        #endregion
    }
}
