/*
 * Rejects a new consultant preference that has a consultant and procedure but no hospital when the
 * server already holds a preference for that consultant, procedure and variant. IsValid reads the
 * whole DTO from the parent validation context, sends one synchronous request through the
 * dispatcher service, and on a clash picks one of two messages to fill the {ValidationMessage}
 * placeholder given to the base constructor.
 */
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
    /// Validator used to determine whether the hospital selection is duplicated
    /// </summary>
    [Export(typeof(IConsultantPreferenceHospitalValidator))]
    public class ConsultantPreferenceHospitalValidator : PropertyValidator, IConsultantPreferenceHospitalValidator
    {
        #region Data Members

        /// <summary>
        /// Sends the lookup request synchronously; supplied by MEF through the importing
        /// constructor.
        /// </summary>
        private readonly ISyncDispatcherService _dispatcherService;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ConsultantPreferenceHospitalValidator"/> class.
        /// </summary>
        /// <param name="dispatcherService">The dispatcher service.</param>
        [ImportingConstructor]
        public ConsultantPreferenceHospitalValidator(ISyncDispatcherService dispatcherService)
            : base("{ValidationMessage}")
        {
            this._dispatcherService = dispatcherService;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns true if a preference without hospital does not clash with an existing consultant and procedure combination.
        /// </summary>
        /// <param name="context">The validation context.</param>
        /// <returns>True - if the combination does not already exist.</returns>
        protected override bool IsValid(PropertyValidatorContext context)
        {
            // The property value itself is not used, because the check needs the whole DTO; any
            // other parent context type passes.
            var v = context.ParentContext as ValidationContext<ConsultantPreferenceFullDTO>;
            if (v != null)
            {
                var instanceToValidate = v.InstanceToValidate;
                // Only unsaved preferences (empty Id) with no hospital are checked; saved records,
                // a missing consultant or procedure, and preferences naming a hospital all pass
                // without a server call.
                if (instanceToValidate != null && instanceToValidate.Id == Guid.Empty && instanceToValidate.Consultant != null 
                    && instanceToValidate.Procedure != null && instanceToValidate.Hospital == null)
                {
                    // No TransferPointId is set, so the lookup matches on consultant, procedure
                    // and variant alone.
                    var result = this._dispatcherService.DispatchRequest<GetConsultantPreferenceByConsultantAndProcedureRequest, Common.Responses.Bookings.ConsultantPreferenceResponse>(
                        new GetConsultantPreferenceByConsultantAndProcedureRequest
                        {
                            ConsultantId = instanceToValidate.Consultant.Id,
                            ProcedureId = instanceToValidate.Procedure.Id,
                            Variant = instanceToValidate.Variant
                        });

                    // Because Id is empty at this point, the Id comparison matches only a returned
                    // entity whose Id is also empty.
                    if (result.Entity == null || result.Entity.Id == instanceToValidate.Id)
                    {
                        return true;
                    }

                    // This is an ordinal, case-sensitive comparison: a stored variant "A" against
                    // "A" gives the variant message, while "a" or a null stored variant gives the
                    // consultant and procedure message.
                    if (result.Entity.Variant != null && result.Entity.Variant == instanceToValidate.Variant)
                    {
                        context.MessageFormatter.AppendArgument("ValidationMessage", "Consultant, procedure and variant combination already exists, please add hospital");
                    }
                    else
                    {
                        context.MessageFormatter.AppendArgument("ValidationMessage", "Consultant and procedure combination already exists, please add hospital");
                    }

                    // Both messages lead to a failure; the appended argument replaces the
                    // placeholder when the error text is built.
                    return false;
                }
            }

            return true;
        }

        #endregion
    }
}
