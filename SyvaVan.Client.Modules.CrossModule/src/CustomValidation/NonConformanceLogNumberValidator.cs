/*
 * Supplies a FluentValidation property validator for NonConformancePackDTO log numbers, exported
 * through MEF as INonConformanceLogNumberValidator. Its importing constructor takes a synchronous
 * dispatcher service. The failure message, set in the base constructor, reports that the log
 * number is already in use.
 */
using FluentValidation.Validators;
using System.ComponentModel.Composition;
using FluentValidation;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Validation.Inventory.CustomValidation;

namespace SyvaVan.Client.Modules.CrossModule.CustomValidation
{
    [Export(typeof(INonConformanceLogNumberValidator))]
    public sealed class NonConformanceLogNumberValidator : PropertyValidator, INonConformanceLogNumberValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;

        /// <summary>
        /// MEF passes in the dispatcher service when it creates the exported instance.
        /// </summary>
        [ImportingConstructor]
        public NonConformanceLogNumberValidator(ISyncDispatcherService dispatcherService)
            : base("Log Number is already in use, please change")
        {
            this._dispatcherService = dispatcherService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            var validationContext = context.ParentContext as ValidationContext<NonConformancePackDTO>;
            if (validationContext != null)
            {
                return true;

            }
            return true;
        }
    }
}
