/*
 * Rejects an autoclave trolley name that already belongs to another trolley. It is a
 * FluentValidation property validator exported through MEF under IAutoclaveTrolleyNameValidator,
 * and it receives its synchronous dispatcher through the importing constructor. The check sends
 * one blocking by-name request and compares the returned entity's Id with the DTO's own Id.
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

[Export(typeof(IAutoclaveTrolleyNameValidator))]
public class AutoclaveTrolleyValidator : PropertyValidator, IAutoclaveTrolleyNameValidator
{
    private readonly ISyncDispatcherService _dispatcherService;

    [ImportingConstructor]
    public AutoclaveTrolleyValidator(ISyncDispatcherService dispatcherService)
        : base("{PropertyName} is already in use")
    {
        _dispatcherService = dispatcherService;
    }

    /// <summary>
    /// Only an AutoclaveTrolleyDTO with a non-empty name triggers a lookup. Any other context type,
    /// a null DTO or an empty name passes.
    /// </summary>
    protected override bool IsValid(PropertyValidatorContext context)
    {
        if (context.ParentContext is ValidationContext<AutoclaveTrolleyDTO> genericContext)
        {
            var dto = genericContext.InstanceToValidate;
            if (dto != null && !string.IsNullOrEmpty(dto.Name))
            {
                var returnedDTO = _dispatcherService.DispatchRequest<GetAutoclaveTrolleyByNameRequest, AutoclaveTrolleyResponse>(new GetAutoclaveTrolleyByNameRequest { Description = dto.Name });
                // The lookup passes when nothing is found, when it finds the same trolley (for
                // example on a rename-free edit where both Ids are equal), or when the found Id is
                // Guid.Empty. A different Id fails with "is already in use".
                return returnedDTO.Entity == null || returnedDTO.Entity.Id == dto.Id || returnedDTO.Entity.Id == Guid.Empty;
            }
        }
        return true;
    }
}
