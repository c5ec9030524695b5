namespace SyvaVan.Client.Modules.BookingsManagement.CustomValidation
{
    using System;
    using System.ComponentModel.Composition;
    using FluentValidation;
    using FluentValidation.Validators;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Common.Requests.Bookings;
    using SyvaVan.Common.TransferObjects.Bookings;
    using SyvaVan.Common.Validation.Bookings.CustomValidation;

    /// <summary>
    /// Validator used to determine whether the
    /// specified procedure extra description is already in use
    /// by another procedure extra.
    /// </summary>
    [Export(typeof(IProcedureExtraDescriptionValidator))]
    public class ProcedureExtraDescriptionValidator : PropertyValidator, IProcedureExtraDescriptionValidator
    {
        #region Data Members

        private readonly ISyncDispatcherService _dispatcherService;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcedureExtraDescriptionValidator"/> class.
        /// </summary>
        /// <param name="dispatcherService">The dispatcher service.</param>
        [ImportingConstructor]
        public ProcedureExtraDescriptionValidator(ISyncDispatcherService dispatcherService)
            : base("{PropertyName} is already in use")
        {
            this._dispatcherService = dispatcherService;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns true if the description is not used by another procedure extra.
        /// </summary>
        /// <param name="context">The validation context.</param>
        /// <returns>True - if the description is not used by another procedure extra.</returns>
        protected override bool IsValid(PropertyValidatorContext context)
        {
            // Only a ProcedureExtraFullDTO parent context is checked; other model types pass.
            var v = context.ParentContext as ValidationContext<ProcedureExtraFullDTO>;
            if (v != null)
            {
                var instanceToValidate = v.InstanceToValidate;
                // Blank descriptions skip the lookup and pass, so this rule does not require a
                // description.
                if (instanceToValidate != null && !string.IsNullOrWhiteSpace(instanceToValidate.Description))
                {
                    var result = this._dispatcherService.DispatchRequest<GetProcedureExtraByDescriptionRequest, Common.Responses.Bookings.ProcedureExtraResponse>(
                        new GetProcedureExtraByDescriptionRequest { Description = instanceToValidate.Description });

                    // The procedure extra being edited, or a match with an empty Id, does not
                    // count as a duplicate.
                    return result.Entity == null || result.Entity.Id == instanceToValidate.Id || result.Entity.Id == Guid.Empty;
                }
            }

            return true;
        }

        #endregion

    }
}
