/*
 * Rejects a hospital reference number that another hospital already has. It is a FluentValidation
 * property validator exported through MEF under IHospitalReferenceNumberValidator, and it uses an
 * injected synchronous dispatcher. IsValid sends a lookup by reference number and accepts the
 * value unless the hospital found has a different, non-empty Id.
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

[Export(typeof(IHospitalReferenceNumberValidator))]
public class HospitalReferenceNumberValidator : PropertyValidator, IHospitalReferenceNumberValidator
{
    private readonly ISyncDispatcherService _dispatcherService;

    [ImportingConstructor]
    public HospitalReferenceNumberValidator(ISyncDispatcherService dispatcherService)
        : base("{PropertyName} is already in use")
    {
        _dispatcherService = dispatcherService;
    }

    /// <summary>
    /// Only a HospitalFullDTO with a non-empty ReferenceNumber is checked. Every other context, a
    /// null DTO or an empty number returns true at the end.
    /// </summary>
    protected override bool IsValid(PropertyValidatorContext context)
    {
        if (context.ParentContext is ValidationContext<HospitalFullDTO> genericContext)
        {
            var dto = genericContext.InstanceToValidate;
            if (dto != null && !string.IsNullOrEmpty(dto.ReferenceNumber))
            {
                var returnedDTO = _dispatcherService.DispatchRequest<GetHospitalByReferenceNumberRequest, HospitalResponse>(new GetHospitalByReferenceNumberRequest { ReferenceNumber = dto.ReferenceNumber });
                // For example, if hospital A is saved with number "R" and the lookup returns A,
                // the result is true; if it returns hospital B, the result is false. No entity or
                // a Guid.Empty Id also passes.
                return returnedDTO.Entity == null || returnedDTO.Entity.Id == dto.Id || returnedDTO.Entity.Id == Guid.Empty;
            }
        }
        return true;
    }
}
