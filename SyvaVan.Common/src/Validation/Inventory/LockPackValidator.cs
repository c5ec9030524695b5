/*
 * Requires a comment on pack unlock requests, checked only when the Basic rule set runs.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Validation.Inventory
{
    public sealed class LockPackValidator : AbstractValidator<PackLockUnlockDTO>
    {
        #region Constructors
        /// <summary>
        /// Lock Pack Validator constructor
        /// </summary>
        public LockPackValidator()
        {
            this.RuleSet(ValidationLevel.Basic.ToString(),
                delegate()
                {
                    // The When covers NotEmpty as well, so a lock request (IsLocked true) may
                    // leave the comment out.
                    this.RuleFor(w => w.Comment).NotEmpty().When(w => w.IsLocked == false);
                });
        }
        #endregion
    }
}
