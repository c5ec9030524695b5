/*
 * Rejects a theatre user's UniqueCode when another user already holds it. FluentValidation calls
 * IsValid, which looks the code up through the injected synchronous dispatcher and compares the
 * match's Id with the instance's.
 */
using System;
using System.ComponentModel.Composition;
using FluentValidation;
using FluentValidation.Validators;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Responses.Theatre;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Common.Validation.Theatre.CustomValidation;

namespace SyvaVan.Client.Modules.TheatreManagement.CustomValidation
{
    [Export(typeof(ITheatreUserUniqueCodeValidator))]
    public class TheatreUserUniqueCodeValidator : PropertyValidator, ITheatreUserUniqueCodeValidator
    {
        /// <summary>
        /// Set once by MEF through the importing constructor and used for every lookup.
        /// </summary>
        private readonly ISyncDispatcherService _dispatcherService;
        [ImportingConstructor]
        public TheatreUserUniqueCodeValidator(ISyncDispatcherService dispatcherService)
            : base("{PropertyName} is already in use")
        {
            _dispatcherService = dispatcherService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            var parentContext = context.ParentContext as ValidationContext<TheatreUserFullDTO>;
            if (parentContext != null)
            {
                var obj = parentContext.InstanceToValidate;
                // Null instances and empty codes pass without a server call.
                if (obj != null && !string.IsNullOrEmpty(obj.UniqueCode))
                {
                    var response = _dispatcherService.DispatchRequest<GetTheatreUserByUniqueCodeRequest, TheatreUserResponse>(
                        new GetTheatreUserByUniqueCodeRequest { UniqueCode = obj.UniqueCode });
                    // Example: user A saving code X; a match with Id A passes, one with Id B
                    // fails, and one whose Id is Guid.Empty passes.
                    return response.Entity == null || response.Entity.Id == obj.Id || response.Entity.Id == Guid.Empty;
                }
            }
            return true;

        }
    }


}
