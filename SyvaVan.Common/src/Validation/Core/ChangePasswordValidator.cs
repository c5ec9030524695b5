using System.Collections.Generic;
using System.Linq;
using FluentValidation;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation.Core.CustomValidation;

namespace SyvaVan.Common.Validation.Core
{
    /// <summary>
    /// Checks a change of password against the old password, the passwords used before and the
    /// site's password criteria carried in PasswordCriteria.
    /// </summary>
    public sealed class ChangePasswordValidator : AbstractValidator<ChangePasswordDTO>
    {
        /// <summary>
        /// The special characters the password policy names.
        /// </summary>
        private const string SpecialCharacters = "-!\"#$%&()*,./:;?@[]^_`{|}~+<=>";

        public ChangePasswordValidator(IOldPasswordValidator oldPasswordValidator, IPreviousPasswordValidator previousPasswordValidator)
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(p => p.OldPassword).NotEmpty();

                RuleFor(p => p.NewPassword).NotEmpty();

                // Without criteria only presence is checked.
                RuleFor(p => p.NewPassword)
                    .Must((p, s) => s.Length >= p.PasswordCriteria.MinimumPasswordLength && s.Length <= p.PasswordCriteria.MaximumPasswordLength)
                    .WithMessage(p => string.Format("Password must be between {0} and {1} characters", p.PasswordCriteria.MinimumPasswordLength, p.PasswordCriteria.MaximumPasswordLength))
                    .When(p => p.PasswordCriteria != null && !string.IsNullOrEmpty(p.NewPassword));

                RuleFor(p => p.NewPassword)
                    .Must((p, s) => MeetsComplexity(s, p.PasswordCriteria))
                    .WithMessage(p => p.PasswordCriteria.PasswordPolicy)
                    .When(p => p.PasswordCriteria != null && !string.IsNullOrEmpty(p.NewPassword));

                RuleFor(p => p.Confirm)
                    .Equal(p => p.NewPassword)
                    .WithMessage("The confirmation does not match the new password");
            });

            // Both checks ask the server, so they sit outside the Basic rule set like the other
            // server checks.
            RuleFor(p => p.OldPassword).SetValidator(oldPasswordValidator);

            RuleFor(p => p.NewPassword).SetValidator(previousPasswordValidator);
        }

        /// <summary>
        /// The password must hold at least ComplexityMinimumChars characters from at least
        /// ComplexityCategoryMix of the required categories; with no category required it passes.
        /// </summary>
        private static bool MeetsComplexity(string password, PasswordCriteriaDTO criteria)
        {
            var counts = new List<int>();
            if (criteria.RequiresUppercase) counts.Add(password.Count(char.IsUpper));
            if (criteria.RequiresLowercase) counts.Add(password.Count(char.IsLower));
            if (criteria.RequiresNumber) counts.Add(password.Count(char.IsDigit));
            if (criteria.RequiresSpecial) counts.Add(password.Count(c => SpecialCharacters.IndexOf(c) >= 0));

            if (counts.Count == 0)
            {
                return true;
            }

            int needed = criteria.ComplexityCategoryMix > 0 ? criteria.ComplexityCategoryMix : counts.Count;
            int minimum = criteria.ComplexityMinimumChars > 0 ? criteria.ComplexityMinimumChars : 1;
            return counts.Count(n => n >= minimum) >= System.Math.Min(needed, counts.Count);
        }
    }
}
