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
    /// specified procedure code is already in use
    /// by another procedure.
    /// </summary>
    [Export(typeof(IProcedureCodeValidator))]
    public class ProcedureCodeValidator : PropertyValidator, IProcedureCodeValidator
    {
        #region Data Members

        private readonly ISyncDispatcherService _dispatcherService;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcedureCodeValidator"/> class.
        /// </summary>
        [ImportingConstructor]
        public ProcedureCodeValidator(ISyncDispatcherService dispatcherService)
            : base("{PropertyName} is already in use")
        {
            this._dispatcherService = dispatcherService;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns true if the code is not used by another procedure.
        /// </summary>
        /// <param name="context">The validation context.</param>
        /// <returns>True - if the code is not used by another procedure.</returns>
        protected override bool IsValid(PropertyValidatorContext context)
        {
            // Only a ProcedureFullDTO parent context is checked; for any other model type the rule
            // passes without contacting the server.
            var v = context.ParentContext as ValidationContext<ProcedureFullDTO>;
            if (v != null)
            {
                var instanceToValidate = v.InstanceToValidate;
                // A null instance or a blank code skips the lookup and passes, so blank codes must
                // be rejected by a separate rule if they are not allowed.
                if (instanceToValidate != null && !string.IsNullOrWhiteSpace(instanceToValidate.Code))
                {
                    // This is a synchronous server round trip on every validation run, so the rule
                    // blocks until the response arrives.
                    var result = this._dispatcherService.DispatchRequest<GetProcedureByCodeRequest, Common.Responses.Admin.ProcedureResponse>(
                        new GetProcedureByCodeRequest { Code = instanceToValidate.Code });

                    // A match passes when it is the same record being edited, or when its Id is
                    // Guid.Empty, which is treated like no match.
                    return result.Entity == null || result.Entity.Id == instanceToValidate.Id || result.Entity.Id == Guid.Empty;
                }
            }

            return true;
        }

        #endregion

    }
}
