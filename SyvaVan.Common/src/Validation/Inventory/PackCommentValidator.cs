/*
 * Limits a pack comment's text to 80 characters when the Basic rule set runs.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Validation.Inventory
{
    public sealed class PackCommentValidator : AbstractValidator<PackCommentDTO>
    {
        #region Constructors
        /// <summary>
        /// Pack Comment Validator constructor
        /// </summary>
        public PackCommentValidator()
        {
            this.RuleSet(ValidationLevel.Basic.ToString(),
                delegate()
                {
                    // A minimum of 0 lets an empty comment pass.
                    this.RuleFor(c => c.Text).Length(0, 80);
                });
        }
        #endregion
    }
}
