namespace SyvaVan.Client.Modules.BookingsManagement.CustomValidation
{
    using System;
    using FluentValidation;
    using FluentValidation.Validators;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Common.Requests.Admin;
    using SyvaVan.Common.TransferObjects.Admin;
    using SyvaVan.Common.Validation.Admin.CustomValidation;
    using System.ComponentModel.Composition;

    /// <summary>
    /// Validator used to determine whether the
    /// specified consultant reference is already in use
    /// by another consultant.
    /// </summary>
    [Export(typeof(IConsultantReferenceValidator))]
    public class ConsultantReferenceValidator : PropertyValidator, IConsultantReferenceValidator
    {
        #region Data Members

        private readonly ISyncDispatcherService _dispatcherService;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ConsultantReferenceValidator"/> class.
        /// </summary>
        [ImportingConstructor]
        public ConsultantReferenceValidator(ISyncDispatcherService dispatcherService)
            : base("{PropertyName} is already in use")
        {
            this._dispatcherService = dispatcherService;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns true if the reference is not used by another consultant.
        /// </summary>
        /// <param name="context">The validation context.</param>
        /// <returns>True - if the reference is not used by another consultant.</returns>
        protected override bool IsValid(PropertyValidatorContext context)
        {
            // Only a ConsultantFullDTO parent context is checked; other model types pass without a
            // lookup.
            var v = context.ParentContext as ValidationContext<ConsultantFullDTO>;
            if (v != null)
            {
                var instanceToValidate = v.InstanceToValidate;
                // A blank or whitespace reference skips the lookup and is reported as valid.
                if (instanceToValidate != null && !string.IsNullOrWhiteSpace(instanceToValidate.Reference))
                {
                    var result = this._dispatcherService.DispatchRequest<GetConsultantByReferenceRequest, Common.Responses.Admin.ConsultantResponse>(
                        new GetConsultantByReferenceRequest { Reference = instanceToValidate.Reference });

                    // A match passes when it is the consultant being edited or has an empty Id;
                    // for example, editing consultant A with A's own reference is valid.
                    return result.Entity == null || result.Entity.Id == instanceToValidate.Id || result.Entity.Id == Guid.Empty;
                }
            }

            return true;
        }

        #endregion

    }
}
