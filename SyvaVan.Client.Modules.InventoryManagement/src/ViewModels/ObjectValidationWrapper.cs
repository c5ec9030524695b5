using FluentValidation;
using FluentValidation.Internal;
using FluentValidation.Results;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// Holds an object that is not the screen's model (the single item a new single-item pack is
    /// built from) and the result of validating it under one rule set.
    /// </summary>
    public sealed class ObjectValidationWrapper
    {
        public ObjectValidationWrapper(object instance)
        {
            Instance = instance;
        }

        public object Instance { get; private set; }

        /// <summary>
        /// Null until validated.
        /// </summary>
        public ValidationResult Result { get; private set; }

        public bool IsValid
        {
            get { return Result == null || Result.IsValid; }
        }

        /// <summary>
        /// Runs the validator's rules of ruleSet over Instance.
        /// </summary>
        public void Validate(IValidator validator, string ruleSet)
        {
            Result = validator.Validate(new ValidationContext<object>(Instance, new PropertyChain(), new RulesetValidatorSelector(ruleSet)));
        }
    }
}
