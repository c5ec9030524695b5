/*
 * Registers, through MEF, a trolley display-name validator that has no dependencies and passes
 * every property it is given. Its "{PropertyName} is already in use" message is therefore never
 * raised.
 */
using System.ComponentModel.Composition;
using FluentValidation.Validators;
using SyvaVan.Common.Validation.Despatch.CustomValidation;

namespace SyvaVan.Client.Modules.SettingsManagement.CustomValidation
{
    [Export(typeof(ITrolleyUniqueDisplayNameValidator))]
    public class TrolleyUniqueDisplayNameValidator : PropertyValidator, ITrolleyUniqueDisplayNameValidator
    {
        [ImportingConstructor]
        public TrolleyUniqueDisplayNameValidator() : base("{PropertyName} is already in use")
        {
        }

        /// <summary>
        /// Returns true for any context, without inspecting the instance.
        /// </summary>
        protected override bool IsValid(PropertyValidatorContext context)
        {
            return true;
        }
    }
}
