/*
 * Checks a role DTO: the Basic rule set requires a description of at most 50 characters and at
 * least one permission, while the injected description validator runs in the default rule set.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation.Core.CustomValidation;

namespace SyvaVan.Common.Validation.Core
{
	public sealed class RoleValidator : AbstractValidator<RoleFullDTO>
	{
		public RoleValidator(IRoleDescriptionValidator roleDescriptionValidator)
		{
			RuleSet(ValidationLevel.Basic.ToString(), () =>
			{
				// Basic Rules
				RuleFor(e => e.Description)
					.NotEmpty()
					.Length(1, 50);

				RuleFor(e => e.Permissions)
					.NotEmpty();
			});

			RuleFor(e => e.Description)
				.SetValidator(roleDescriptionValidator);
		}
	}
}
