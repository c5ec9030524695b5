/*
 * Rejects a packing machine name that is already used by a different packing machine. It is a
 * FluentValidation property validator exported through MEF under IPackingMachineNameValidator, and
 * its synchronous dispatcher is supplied by the importing constructor. IsValid sends one by-name
 * lookup and lets the name through unless the result belongs to another record.
 */
using System;
using FluentValidation;
using FluentValidation.Validators;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Responses.IAP;
using SyvaVan.Common.TransferObjects.IAP;
using SyvaVan.Common.Validation.IAP.CustomValidation;

namespace SyvaVan.Client.Modules.SettingsManagement.CustomValidation;

[Export(typeof(IPackingMachineNameValidator))]
public class PackingMachineNameValidator : PropertyValidator, IPackingMachineNameValidator
{
    private readonly ISyncDispatcherService _dispatcherService;

    [ImportingConstructor]
    public PackingMachineNameValidator(ISyncDispatcherService dispatcherService)
        : base("{PropertyName} is already in use")
    {
        _dispatcherService = dispatcherService;
    }

    /// <summary>
    /// If the context is not for a PackingMachineFullDTO, or the DTO or its name is null or empty,
    /// the value passes without a request.
    /// </summary>
    protected override bool IsValid(PropertyValidatorContext context)
    {
        if (context.ParentContext is ValidationContext<PackingMachineFullDTO> genericContext)
        {
            var dto = genericContext.InstanceToValidate;
            if (dto != null && !string.IsNullOrEmpty(dto.Name))
            {
                var returnedDTO = _dispatcherService.DispatchRequest<GetPackingMachineByNameRequest, PackingMachineResponse>(new GetPackingMachineByNameRequest { Name = dto.Name });
                // For example, with DTO Id A, a match with Id A or Guid.Empty or no match gives
                // true; a match with Id B gives false and the "already in use" message.
                return returnedDTO.Entity == null || returnedDTO.Entity.Id == dto.Id || returnedDTO.Entity.Id == Guid.Empty;
            }
        }
        return true;
    }
}
