/*
 * Rejects an external service name that is already held by a different external service. It is a
 * FluentValidation property validator exported through MEF under IExternalServiceNameValidator,
 * and its synchronous dispatcher is injected. IsValid looks the name up through that dispatcher
 * and decides by comparing the returned entity's Id with the DTO's Id.
 */
using System;
using FluentValidation;
using FluentValidation.Validators;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation.Core.CustomValidation;

namespace SyvaVan.Client.Modules.SettingsManagement.CustomValidation;

[Export(typeof(IExternalServiceNameValidator))]
public class ExternalServiceNameValidator : PropertyValidator, IExternalServiceNameValidator
{
    private readonly ISyncDispatcherService _dispatcherService;

    [ImportingConstructor]
    public ExternalServiceNameValidator(ISyncDispatcherService dispatcherService)
        : base("{PropertyName} is already in use")
    {
        _dispatcherService = dispatcherService;
    }

    /// <summary>
    /// A null DTO, an empty name, or a context for some other DTO type passes without a lookup.
    /// </summary>
    protected override bool IsValid(PropertyValidatorContext context)
    {
        if (context.ParentContext is ValidationContext<ExternalServiceFullDTO> genericContext)
        {
            var dto = genericContext.InstanceToValidate;
            if (dto != null && !string.IsNullOrEmpty(dto.Name))
            {
                var returnedDTO = _dispatcherService.DispatchRequest<GetExternalServiceByNameRequest, ExternalServiceResponse>(new GetExternalServiceByNameRequest { Name = dto.Name });
                // The name is valid when no service is found, when the found service is this same
                // record, or when the found Id is Guid.Empty. For example, a found Id of B against
                // a DTO Id of A fails.
                return returnedDTO.Entity == null || returnedDTO.Entity.Id == dto.Id || returnedDTO.Entity.Id == Guid.Empty;
            }
        }
        return true;
    }
}
