/*
 * Checks that an autoclave's name is not already used by a different autoclave. It is a
 * FluentValidation property validator exported through MEF under IAutoclaveNameValidator, and MEF
 * supplies its synchronous dispatcher. IsValid sends a by-name lookup through that dispatcher and
 * accepts the name when no match comes back or the match is the record being edited.
 */
using System;
using FluentValidation;
using FluentValidation.Validators;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Autoclave;
using SyvaVan.Common.Responses.Autoclave;
using SyvaVan.Common.TransferObjects.Autoclave;
using SyvaVan.Common.Validation.Autoclave.CustomValidation;

namespace SyvaVan.Client.Modules.SettingsManagement.CustomValidation;

[Export(typeof(IAutoclaveNameValidator))]
public class AutoclaveNameValidator : PropertyValidator, IAutoclaveNameValidator
{
    private readonly ISyncDispatcherService _dispatcherService;

    [ImportingConstructor]
    public AutoclaveNameValidator(ISyncDispatcherService dispatcherService)
        : base("{PropertyName} is already in use")
    {
        _dispatcherService = dispatcherService;
    }

    /// <summary>
    /// Returns true without sending a request when the validator runs against a DTO type other than
    /// AutoclaveFullDTO, when the DTO is null, or when its name is null or empty.
    /// </summary>
    protected override bool IsValid(PropertyValidatorContext context)
    {
        if (context.ParentContext is ValidationContext<AutoclaveFullDTO> genericContext)
        {
            var dto = genericContext.InstanceToValidate;
            if (dto != null && !string.IsNullOrEmpty(dto.Name))
            {
                var returnedDTO = _dispatcherService.DispatchRequest<GetAutoclaveByNameRequest, AutoclaveResponse>(new GetAutoclaveByNameRequest { Description = dto.Name });
                // For example, if autoclave A is saved with name "X" and the lookup finds A, the
                // result is true; if it finds autoclave B, the result is false and
                // "{PropertyName}" in the message is filled with the property's name. A found
                // entity whose Id is Guid.Empty also passes.
                return returnedDTO.Entity == null || returnedDTO.Entity.Id == dto.Id || returnedDTO.Entity.Id == Guid.Empty;
            }
        }
        return true;
    }
}
