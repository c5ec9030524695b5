/*
 * Checks a pack extra process under the Basic rule set: an action is required unless the process
 * allows multiple selections, and the comment is capped in length.
 */
using System;
using FluentValidation;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Validation.Inventory
{
    public sealed class PackExtraProcessValidator : AbstractValidator<PackExtraProcessDTO>
    {
        #region Constructors
        public PackExtraProcessValidator()
        {
            this.RuleSet(ValidationLevel.Basic.ToString(),
                delegate()
                {
                    Guid DefaultGuid = new Guid();

                    this.RuleFor(p => p.Id).NotNull();
                    // Rejects an unset default Guid, so a single-select process must name an
                    // actual action.
                    this.RuleFor(p => p.ExtraProcessActionId).NotNull().NotEqual(DefaultGuid).When(p => p.IsExtraProcessMultiSelect == false).WithMessage("Extra Process Must Be Entered");
                    this.RuleFor(p => p.Comment).Length(0, 250);
                });
        }
        #endregion
    }
}
