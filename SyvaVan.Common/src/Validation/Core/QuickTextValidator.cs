using FluentValidation;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Validation.Core
{
    /// <summary>
    /// validation rules for property assignments in a QuickText
    /// </summary>
    public sealed class QuickTextValidator : AbstractValidator<QuickTextDTO>
    {
        /// <summary>
        /// Initialises a new QuickTextValidator
        /// </summary>
        public QuickTextValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
                {
                    // NotEmpty already rules out zero length, so the real limit is the
                    // 50-character maximum.
                    RuleFor(e => e.QuickText).NotEmpty().Length(1, 50);
                }
            );
        }
    }
}
