using System;
using System.Linq.Expressions;
using FluentValidation;
using FluentValidation.Results;
using SyvaVan.Common.Validation;

namespace SyvaVan.Client.Infrastructure.ViewModels
{
    /// <summary>
    /// A navigation-aware screen built around one model object, validated by the FluentValidation
    /// validator the screen sets.
    /// </summary>
    public abstract class ViewModelWithModel<TModel> : NavigationAwareViewModel
        where TModel : class
    {
        private TModel _model;

        public TModel Model
        {
            get { return _model; }
            set
            {
                _model = value;
                RaisePropertyChanged(() => Model);
            }
        }

        /// <summary>
        /// Validates Model; null when the screen has nothing to validate.
        /// </summary>
        protected IValidator<TModel> Validator { get; set; }

        /// <summary>
        /// The whole model, under the Basic rule set.
        /// </summary>
        protected override ValidationResult Validate()
        {
            if (Validator == null || Model == null)
            {
                return null;
            }

            return Validator.Validate(Model, null, ValidationLevel.Basic.ToString());
        }

        /// <summary>
        /// Only the rules of one model property within one rule set.
        /// </summary>
        protected override ValidationResult Validate(string propertyName, string ruleSet)
        {
            if (Validator == null || Model == null)
            {
                return null;
            }

            // A binding path through the model ("Model.Name") names the model's own property.
            const string modelPrefix = "Model.";
            if (propertyName != null && propertyName.StartsWith(modelPrefix, StringComparison.Ordinal))
            {
                propertyName = propertyName.Substring(modelPrefix.Length);
            }

            return Validator.Validate(Model, new RuleSetMemberNameValidatorSelector(new[] { propertyName }, ruleSet));
        }

        /// <summary>
        /// The member path of a model property, e.g. Model => Model.Comments gives "Comments".
        /// </summary>
        protected string GetModelPropertyName<TProperty>(Expression<Func<TModel, TProperty>> propertyExpression)
        {
            return GetMemberPath(propertyExpression.Body);
        }
    }
}
