using FluentValidation;
using FluentValidation.Internal;
using FluentValidation.Results;

namespace SyvaVan.Client
{
    /// <summary>
    /// Validate(instance, selector, ruleSet) for the view models' validators. Declared in the
    /// client's root namespace, so that inside SyvaVan.Client... namespaces it is found before
    /// FluentValidation's own overloads, among which Validate(Model, null, ruleSet) is ambiguous
    /// (the null suits both a selector and a property name list).
    /// </summary>
    public static class ValidatorExtensions
    {
        public static ValidationResult Validate<T>(this IValidator<T> validator, T instance, IValidatorSelector selector = null, string ruleSet = null)
        {
            return DefaultValidatorExtensions.Validate(validator, instance, selector, ruleSet);
        }
    }
}
