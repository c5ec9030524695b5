/*
 * Rejects a storage cabinet name that another storage cabinet already has. It is a
 * FluentValidation property validator exported through MEF under IStorageCabinetNameValidator, and
 * MEF injects its synchronous dispatcher. IsValid sends a blocking name lookup and accepts the
 * name unless the cabinet found is a different record.
 */
using System;
using FluentValidation;
using FluentValidation.Validators;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.StorageCabinet;
using SyvaVan.Common.Responses.StorageCabinet;
using SyvaVan.Common.TransferObjects.StorageCabinet;
using SyvaVan.Common.Validation.StorageCabinet.CustomValidation;

namespace SyvaVan.Client.Modules.SettingsManagement.CustomValidation;

[Export(typeof(IStorageCabinetNameValidator))]
public class StorageCabinetNameValidator : PropertyValidator, IStorageCabinetNameValidator
{
    private readonly ISyncDispatcherService _dispatcherService;

    [ImportingConstructor]
    public StorageCabinetNameValidator(ISyncDispatcherService dispatcherService)
        : base("{PropertyName} is already in use")
    {
        _dispatcherService = dispatcherService;
    }

    /// <summary>
    /// Returns true without a request when the context is not for a StorageCabinetFullDTO, or the
    /// DTO is null, or its name is empty.
    /// </summary>
    protected override bool IsValid(PropertyValidatorContext context)
    {
        if (context.ParentContext is ValidationContext<StorageCabinetFullDTO> genericContext)
        {
            var dto = genericContext.InstanceToValidate;
            if (dto != null && !string.IsNullOrEmpty(dto.Name))
            {
                // The cabinet's Name is sent in the request's Description property.
                var returnedDTO = _dispatcherService.DispatchRequest<GetStorageCabinetByNameRequest, StorageCabinetResponse>(new GetStorageCabinetByNameRequest { Description = dto.Name });
                // For example, a DTO with Id A whose name is found on cabinet B fails. A match on
                // A, a Guid.Empty Id, or no match passes.
                return returnedDTO.Entity == null || returnedDTO.Entity.Id == dto.Id || returnedDTO.Entity.Id == Guid.Empty;
            }
        }
        return true;
    }
}
