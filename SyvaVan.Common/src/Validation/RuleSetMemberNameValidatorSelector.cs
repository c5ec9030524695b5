using System.Collections.Generic;
using FluentValidation;
using FluentValidation.Internal;

namespace SyvaVan.Common.Validation
{
    /// <summary>
    /// Assists when using a RulSet's and property selection
    /// </summary>
    public sealed class RuleSetMemberNameValidatorSelector : IValidatorSelector
    {
        private readonly RulesetValidatorSelector _rulesetSelector;
        private readonly MemberNameValidatorSelector _memberNameSelector;

        /// <summary>
        /// Creates the selector
        /// </summary>
        /// <param name="memberNames">Members to include</param>
        /// <param name="rulesetsToExecute">Rulesets to include</param>
        public RuleSetMemberNameValidatorSelector(
            IEnumerable<string> memberNames, params string[] rulesetsToExecute)
        {
            // A rule runs only if both selectors accept it: it must sit in one of the named rule
            // sets and target one of the named members.
            _rulesetSelector = new RulesetValidatorSelector(rulesetsToExecute);
            _memberNameSelector = new MemberNameValidatorSelector(memberNames);
        }

        /// <summary>
        /// See base method
        /// </summary>
        public bool CanExecute(
            IValidationRule rule,
            string propertyPath,
            IValidationContext context)
        {
            // Rules outside any rule set belong to the default set, so they pass here only when
            // "default" or "*" is in the list.
            return _rulesetSelector.CanExecute(rule, propertyPath, context) && // is the rule in the rulesets
                   _memberNameSelector.CanExecute(rule, propertyPath, context); // is the rule one of the members we want to include?            
        }
    }
}
