using System.ComponentModel.Composition;
using FluentValidation.Validators;
using SyvaVan.Common.Validation.Core.CustomValidation;

namespace SyvaVan.Client.Modules.UserManagement.CustomValidation
{
    /// <summary>
    /// Accepts every value: no request finds an operator by packer reference, so the server alone
    /// checks that it is unique.
    /// </summary>
    [Export(typeof(IOperatorPackerRefValidator))]
    public class OperatorPackerRefValidator : PropertyValidator, IOperatorPackerRefValidator
    {
        [ImportingConstructor]
        public OperatorPackerRefValidator() : base("{PropertyName} is already in use")
        {
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            return true;
        }
    }
}
