/*
 * Rejects an external service identifier code that another external service already uses. It is a
 * FluentValidation property validator exported through MEF under
 * IExternalServiceIdentifierCodeValidator, and MEF passes in its synchronous dispatcher. IsValid
 * sends one blocking lookup by code and compares the match's Id with the DTO's own.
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

[Export(typeof(IExternalServiceIdentifierCodeValidator))]
public class ExternalServiceIdentifierCodeValidator : PropertyValidator, IExternalServiceIdentifierCodeValidator
{
    private readonly ISyncDispatcherService _dispatcherService;

    [ImportingConstructor]
    public ExternalServiceIdentifierCodeValidator(ISyncDispatcherService dispatcherService)
        : base("{PropertyName} is already in use")
    {
        _dispatcherService = dispatcherService;
    }

    /// <summary>
    /// Passes immediately, with no request, if the context is not for an ExternalServiceFullDTO,
    /// the DTO is null, or IdentifierCode is null or empty.
    /// </summary>
    protected override bool IsValid(PropertyValidatorContext context)
    {
        if (context.ParentContext is ValidationContext<ExternalServiceFullDTO> genericContext)
        {
            var dto = genericContext.InstanceToValidate;
            if (dto != null && !string.IsNullOrEmpty(dto.IdentifierCode))
            {
                var returnedDTO = _dispatcherService.DispatchRequest<GetExternalServiceByIdentifierCodeRequest, ExternalServiceResponse>(new GetExternalServiceByIdentifierCodeRequest { IdentifierCode = dto.IdentifierCode });
                // For example, if service A keeps code "C" and the lookup finds A, the result is
                // true; if it finds service B, the result is false and the message reports that
                // the property is already in use. An empty-Guid match passes as well.
                return returnedDTO.Entity == null || returnedDTO.Entity.Id == dto.Id || returnedDTO.Entity.Id == Guid.Empty;
            }
        }
        return true;
    }
}
