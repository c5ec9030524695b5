/*
 * Checks an operator DTO in two layers: the Basic rule set covers required fields, lengths and
 * ranges, while the rules outside it pass Username and PackerRef to injected validators, so those
 * run in FluentValidation's default rule set.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation.Core.CustomValidation;

namespace SyvaVan.Common.Validation.Core
{
	public sealed class OperatorValidator : AbstractValidator<OperatorFullDTO>
	{
		public OperatorValidator(IOperatorUsernameValidator usernameValidator, IOperatorPackerRefValidator packerRefValidator)
		{
			RuleSet(ValidationLevel.Basic.ToString(), () =>
			{
				// Basic Rules
				RuleFor(u => u.Username)
					.NotEmpty()
					.Length(1, 50);

				RuleFor(u => u.FullName)
					.NotEmpty()
					.Length(1, 100);

				RuleFor(u => u.SkillLevel)
					.NotEmpty()
					.InclusiveBetween(Constants.MinimumSkillLevel, Constants.MaximumSkillLevel);

				// Both deactivation fields are required only when the operator is inactive.
				RuleFor(u => u.DeactivationDate)
					.NotEmpty()
					.When(l => !l.IsActive);

				RuleFor(u => u.DeactivationReason)
					.NotEmpty()
					.When(l => !l.IsActive);

				// A null or empty PackerRef skips this length check and the injected check below,
				// which leaves the field optional.
				RuleFor(u => u.PackerRef)
					.Length(1, 3)
					.WithName("Packer ID")
					.When(s => !string.IsNullOrEmpty(s.PackerRef));

				RuleFor(u => u.Roles)
					.NotEmpty();
			});

			RuleFor(u => u.Username)
				.SetValidator(usernameValidator);

			RuleFor(u => u.PackerRef)
				.SetValidator(packerRefValidator)
				.When(s => !string.IsNullOrEmpty(s.PackerRef));
		}
	}
}
