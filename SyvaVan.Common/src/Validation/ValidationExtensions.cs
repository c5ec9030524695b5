using FluentValidation;
using FluentValidation.Results;

namespace SyvaVan.Common.Validation
{
    /// <summary>
    /// Extension methods to assist when validating
    /// </summary>
    public static class ValidationExtensions
    {
        /// <summary>
        /// Default rulesets
        /// </summary>
        public const string AllRuleSets = "*";

        /// <summary>
        /// Validates an object and throws a validation exception if it is not valid
        /// </summary>
        /// <typeparam name="T">Type of object to validate</typeparam>
        /// <param name="validator">The validator to use</param>
        /// <param name="instance">Instance of the object to validate</param>
        /// <param name="ruleSet">Ruleset to validate</param>
        public static void ValidateAndThrow<T>(this IValidator<T> validator, T instance, string ruleSet)
        {
            // The null selector argument leaves rule-set selection to the ruleSet string;
            // AllRuleSets ("*") runs every set, including rules outside any set.
            var result = validator.Validate(instance, (FluentValidation.Internal.IValidatorSelector)null, ruleSet);

            // The exception carries every failure, not just the first, so callers can show them
            // all.
            if (!result.IsValid)
                throw new ValidationException(result.Errors);
        }
    }
}
