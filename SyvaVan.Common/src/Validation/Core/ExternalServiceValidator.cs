/*
 * Checks an external service object under the Basic rule set: Name and IdentifierCode must be
 * non-empty, at most 50 characters and pass injected custom validators, while the other four
 * properties must be non-null.
 */
namespace SyvaVan.Common.Validation.Core
{
    using FluentValidation;
    using SyvaVan.Common.TransferObjects.Core;
    using SyvaVan.Common.Validation.Core.CustomValidation;

    /// <summary>
    /// This validates only the given properties on the external service.
    /// </summary>
    public sealed class ExternalServiceValidator : AbstractValidator<ExternalServiceFullDTO>
    {
        public ExternalServiceValidator(IExternalServiceNameValidator externalServiceNameValidator, IExternalServiceIdentifierCodeValidator externalServiceIdentifierCodeValidator)
        {
            // Rules here run only when the caller asks FluentValidation for the rule set named
            // after ValidationLevel.Basic; a Validate call that names no rule set skips them.
            RuleSet(ValidationLevel.Basic.ToString(), () =>
                {
                    // Required
                    RuleFor(a => a.Name)
                        .NotEmpty()
                        .Length(1, 50);

                    // As a separate rule on the same property, the custom check still runs and can
                    // add its own failure even when the length check fails.
                    RuleFor(a => a.Name).SetValidator(externalServiceNameValidator);

                    RuleFor(a => a.IdentifierCode)
                        .NotEmpty()
                        .Length(1, 50);

                    RuleFor(a => a.IdentifierCode).SetValidator(externalServiceIdentifierCodeValidator);
                    
                    // Not Required
                    RuleFor(a => a.UserCodeInFileName).NotNull();
                    RuleFor(a => a.GIAIInFileName).NotNull();
                    RuleFor(a => a.IsDeleteOldFile).NotNull();
                    RuleFor(a => a.ChecklistStyle).NotNull().NotEmpty();
                });
        }
    }
}
