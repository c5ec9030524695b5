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
    /// tray set processing band from value is already in use.
    /// </summary>
    [Export(typeof(ITraySetProcessingBandFromValidator))]
    public class TraySetProcessingBandFromValidator : PropertyValidator, ITraySetProcessingBandFromValidator
    {
        #region Data Members

        private readonly ISyncDispatcherService _dispatcherService;
        private readonly IAuthorizationService _authorisationService;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TraySetProcessingBandFromValidator"/> class.
        /// </summary>
        /// <param name="dispatcherService">The dispatcher service.</param>
        /// <param name="authorisationService">The authorisation service</param>
        [ImportingConstructor]
        public TraySetProcessingBandFromValidator(ISyncDispatcherService dispatcherService, IAuthorizationService authorisationService)
            : base("{PropertyName} is already in use, please choose a different from value")
        {
            this._dispatcherService = dispatcherService;
            this._authorisationService = authorisationService;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns true if the from value is not used by another processing band at the default site location.
        /// </summary>
        /// <param name="context">The validation context.</param>
        /// <returns>True - if the from value is not used by another processing band.</returns>
        protected override bool IsValid(PropertyValidatorContext context)
        {
            var v = context.ParentContext as ValidationContext<TraySetProcessingBandFullDTO>;
            if (v != null)
            {
                var instanceToValidate = v.InstanceToValidate;
                // There is no blank guard here as From is always sent, so every validation run
                // makes a server call.
                if (instanceToValidate != null)
                {
                    // The lookup is scoped to the user's default site location, so the same from
                    // value may exist at other sites.
                    var result = this._dispatcherService.DispatchRequest<GetTraySetProcessingBandByFromRequest, Common.Responses.Bookings.TraySetProcessingBandResponse>(
                        new GetTraySetProcessingBandByFromRequest
                        {
                                From = instanceToValidate.From,
                                SiteLocationId = this._authorisationService.DefaultSiteLocationId
                        });

                    // Passes when nothing is found, when the match is the band being edited, or
                    // when the match has an empty Id.
                    return result.Entity == null || result.Entity.Id == instanceToValidate.Id || result.Entity.Id == Guid.Empty;                   
                }
            }

            // Any parent context that is not a TraySetProcessingBandFullDTO, or a null instance,
            // passes without a lookup.
            return true;
        }

        #endregion

    }
}
