namespace SyvaVan.Client.Modules.BookingsManagement.CustomValidation
{
    using System.ComponentModel.Composition;
    using FluentValidation;
    using FluentValidation.Validators;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Common.Requests.Bookings;
    using SyvaVan.Common.TransferObjects.Bookings;
    using SyvaVan.Common.Validation.Bookings.CustomValidation;

    /// <summary>
    /// Validator used to determine whether the
    /// Consultant preference to duplicate is already in database.
    /// </summary>
    [Export(typeof(IConsultantPreferenceDuplicateValidator))]
    public class ConsultantPreferenceDuplicateValidator : PropertyValidator, IConsultantPreferenceDuplicateValidator
    {
        #region Data Members

        private readonly ISyncDispatcherService _dispatcherService;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ConsultantPreferenceDuplicateValidator"/> class.
        /// </summary>
        /// <param name="dispatcherService">The dispatcher service.</param>
        [ImportingConstructor]
        public ConsultantPreferenceDuplicateValidator(ISyncDispatcherService dispatcherService)
            : base("A Consultant Preference with this combination already exists")
        {
            this._dispatcherService = dispatcherService;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns true if the target combination differs from the source and does not already exist.
        /// </summary>
        /// <param name="context">The validation context.</param>
        /// <returns>True - if the target combination differs from the source and does not already exist.</returns>
        protected override bool IsValid(PropertyValidatorContext context)
        {
            var v = context.ParentContext as ValidationContext<ConsultantPreferenceDuplicateDTO>;
            if (v != null)
            {
                var instanceToValidate = v.InstanceToValidate;
                if (instanceToValidate != null)
                {
                    // When consultant, hospital and procedure all equal their source values, the
                    // duplicate would copy onto itself, so it fails without any lookup.
                    if (!(instanceToValidate.ConsultantId == instanceToValidate.SourceConsultantId && instanceToValidate.HospitalId == instanceToValidate.SourceHospitalId &&
                       instanceToValidate.ProcedureId == instanceToValidate.SourceProcedureId))
                    {
                        // Hospital is sent as the transfer point and no variant is set, so any
                        // existing preference for the combination counts as a clash.
                        var result = this._dispatcherService.DispatchRequest<GetConsultantPreferenceByConsultantAndProcedureRequest, Common.Responses.Bookings.ConsultantPreferenceResponse>(
                        new GetConsultantPreferenceByConsultantAndProcedureRequest
                        {
                            ConsultantId = instanceToValidate.ConsultantId,
                            ProcedureId = instanceToValidate.ProcedureId,
                            TransferPointId = instanceToValidate.HospitalId
                        });

                        // Unlike the code and reference checks, there is no Id exclusion: any
                        // found entity fails the rule.
                        return result.Entity == null;
                    }

                    // This failure shows the same "combination already exists" message, even
                    // though the real cause is that the target equals the source.
                    return false;
                }
            }

            // A context of another model type, or a null instance, passes.
            return true;
        }

        #endregion

    }
}
