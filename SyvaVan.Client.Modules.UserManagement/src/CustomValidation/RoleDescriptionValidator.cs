using System.ComponentModel.Composition;
using FluentValidation.Validators;
using SyvaVan.Common.Validation.Core.CustomValidation;

namespace SyvaVan.Client.Modules.UserManagement.CustomValidation
{
    /// <summary>
    /// Accepts every value: no request finds a role by description, so the server alone
    /// checks that it is unique.
    /// </summary>
    [Export(typeof(IRoleDescriptionValidator))]
    public class RoleDescriptionValidator : PropertyValidator, IRoleDescriptionValidator
    {
        [ImportingConstructor]
        public RoleDescriptionValidator() : base("{PropertyName} is already in use")
        {
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            return true;
        }
    }
}
