/*
 * Rejects a transfer point Global Location Number that another transfer point already uses. It is
 * a FluentValidation property validator exported through MEF under ITransferPointGLNValidator, and
 * it receives its synchronous dispatcher through the importing constructor. IsValid sends a lookup
 * keyed by the GLN and compares the returned entity's Id with the DTO's.
 */
using System;
using FluentValidation;
using FluentValidation.Validators;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Validation.Admin.CustomValidation;

namespace SyvaVan.Client.Modules.SettingsManagement.CustomValidation;

[Export(typeof(ITransferPointGLNValidator))]
public class TransferPointGLNValidator : PropertyValidator, ITransferPointGLNValidator
{
    private readonly ISyncDispatcherService _dispatcherService;

    [ImportingConstructor]
    public TransferPointGLNValidator(ISyncDispatcherService dispatcherService)
        : base("{PropertyName} is already in use")
    {
        _dispatcherService = dispatcherService;
    }

    protected override bool IsValid(PropertyValidatorContext context)
    {
        if (context.ParentContext is ValidationContext<TransferPointFullDTO> genericContext)
        {
            var dto = genericContext.InstanceToValidate;
            // The check runs only for a non-null TransferPointFullDTO whose GlobalLocationNumber
            // is non-empty. Other cases return true.
            if (dto != null && !string.IsNullOrEmpty(dto.GlobalLocationNumber))
            {
                var returnedDTO = _dispatcherService.DispatchRequest<GetTransferPointByGLNRequest, TransferPointResponse>(new GetTransferPointByGLNRequest { GLN = dto.GlobalLocationNumber });
                // If transfer point A keeps its GLN and the lookup returns A, the result is true;
                // if it returns transfer point B, the result is false. No match or a Guid.Empty Id
                // passes.
                return returnedDTO.Entity == null || returnedDTO.Entity.Id == dto.Id || returnedDTO.Entity.Id == Guid.Empty;
            }
        }
        return true;
    }
}
