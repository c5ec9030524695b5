/*
 * Rejects a new consultant preference that names a hospital when the server already holds a
 * preference for the same consultant, procedure, hospital and variant. IsValid takes the DTO from
 * the parent validation context and dispatches one synchronous lookup. When a different record is
 * found, the variant decides: a blank variant, or one equal to the stored variant, fails with a
 * message placed into the {ValidationMessage} placeholder, and any other variant passes.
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
    /// Validator used to determine whether the variant is duplicated
    /// </summary>
    [Export(typeof(IConsultantPreferenceVariantValidator))]
    public class ConsultantPreferenceVariantValidator : PropertyValidator, IConsultantPreferenceVariantValidator
    {
        #region Data Members

        /// <summary>
        /// Runs the lookup request synchronously; it is set once by the importing constructor.
        /// </summary>
        private readonly ISyncDispatcherService _dispatcherService;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ConsultantPreferenceVariantValidator"/> class.
        /// </summary>
        /// <param name="dispatcherService">The dispatcher service.</param>
        [ImportingConstructor]
        public ConsultantPreferenceVariantValidator(ISyncDispatcherService dispatcherService)
            : base("{ValidationMessage}")
        {
            this._dispatcherService = dispatcherService;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns true if the consultant, procedure, hospital and variant combination does not already exist.
        /// </summary>
        /// <param name="context">The validation context.</param>
        /// <returns>True - if the combination does not already exist.</returns>
        protected override bool IsValid(PropertyValidatorContext context)
        {
            // Any parent context other than one for ConsultantPreferenceFullDTO leaves the rule
            // passing.
            var v = context.ParentContext as ValidationContext<ConsultantPreferenceFullDTO>;
            if (v != null)
            {
                var instanceToValidate = v.InstanceToValidate;
                // Same guard as the hospital validator except that a hospital is required, so
                // exactly one of the two applies to a new preference with a consultant and
                // procedure.
                if (instanceToValidate != null && instanceToValidate.Id == Guid.Empty && instanceToValidate.Consultant != null 
                    && instanceToValidate.Procedure != null && instanceToValidate.Hospital != null)
                {
                    // TransferPointId carries the hospital Id, so the match includes the hospital
                    // as well as consultant, procedure and variant.
                    var result = this._dispatcherService.DispatchRequest<GetConsultantPreferenceByConsultantAndProcedureRequest, Common.Responses.Bookings.ConsultantPreferenceResponse>(
                        new GetConsultantPreferenceByConsultantAndProcedureRequest
                        {
                            ConsultantId = instanceToValidate.Consultant.Id,
                            ProcedureId = instanceToValidate.Procedure.Id,
                            TransferPointId = instanceToValidate.Hospital.Id,
                            Variant = instanceToValidate.Variant
                        });

                    // With Id empty, the Id comparison only matches a returned entity that also
                    // has an empty Id.
                    if (result.Entity == null || result.Entity.Id == instanceToValidate.Id)
                    {
                        return true;
                    }
                    else
                    {
                        // A null, empty or whitespace variant cannot set this preference apart
                        // from the stored one, so the rule fails and asks for a variant.
                        if(string.IsNullOrWhiteSpace(instanceToValidate.Variant))
                        {
                            if (instanceToValidate.Hospital == null)
                            {
                                context.MessageFormatter.AppendArgument("ValidationMessage", "Consultant and procedure combination already exists, please add variant");
                            }
                            else
                            {
                                context.MessageFormatter.AppendArgument("ValidationMessage", "Consultant, procedure and hospital combination already exists, please add variant");
                            }

                            return false;
                        }

                        // Ordinal, case-sensitive match: a stored "Left" against a new "Left"
                        // fails, while "left" or a stored null variant passes.
                        if(result.Entity.Variant != null && result.Entity.Variant == instanceToValidate.Variant)
                        {
                            if (instanceToValidate.Hospital != null)
                            {
                                context.MessageFormatter.AppendArgument("ValidationMessage", "Consultant, procedure, hospital and variant combination already exist. Different variant required.");
                            }
                            else
                            {
                                return true;
                            }

                            return false;
                        }
                        else
                        {
                            // A differing variant counts as a distinct combination, so the record
                            // found by the lookup does not block saving.
                            return true;
                        }
                        
                    }
                }
            }

            // Cases outside the guard pass here without a server call.
            return true;
        }

        #endregion
    }
}
