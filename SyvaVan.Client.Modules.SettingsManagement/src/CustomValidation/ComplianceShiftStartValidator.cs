/*
 * Rejects a compliance shift whose start day and start time are already used by another shift. It
 * is a FluentValidation property validator exported through MEF under
 * IComplianceShiftStartValidator, and its synchronous dispatcher comes from the importing
 * constructor. IsValid builds one request from StartDay, StartTime and SiteLocationId, then judges
 * the single returned entity by its Id.
 */
using System;
using FluentValidation;
using FluentValidation.Validators;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Compliance;
using SyvaVan.Common.Responses.Compliance;
using SyvaVan.Common.TransferObjects.Compliance;
using SyvaVan.Common.Validation.Compliance.CustomValidation;

namespace SyvaVan.Client.Modules.SettingsManagement.CustomValidation;

[Export(typeof(IComplianceShiftStartValidator))]
public class ComplianceShiftStartValidator : PropertyValidator, IComplianceShiftStartValidator
{
    private readonly ISyncDispatcherService _dispatcherService;

    [ImportingConstructor]
    public ComplianceShiftStartValidator(ISyncDispatcherService dispatcherService)
        : base("{PropertyName} is already in use")
    {
        _dispatcherService = dispatcherService;
    }

    protected override bool IsValid(PropertyValidatorContext context)
    {
        if (context.ParentContext is ValidationContext<ComplianceShiftFullDTO> genericContext)
        {
            var dto = genericContext.InstanceToValidate;
            if (dto != null)
            {
                // A lookup happens only when the context is for a ComplianceShiftFullDTO, the DTO
                // is not null, and both StartDay and StartTime have values. Any other case returns
                // true, so an incomplete start is not reported as a duplicate.
                if (dto.StartDay.HasValue)
                {
                    if (dto.StartTime.HasValue)
                    {
                        // The nullable values are unwrapped with .Value here, which the HasValue
                        // checks above make possible. SiteLocationId is passed as it stands.
                        var returnedDTO = _dispatcherService.DispatchRequest<GetComplianceByShiftStartRequest, ComplianceShiftResponse>(new GetComplianceByShiftStartRequest
                            {
                                StartDay = dto.StartDay.Value,
                                StartTime = dto.StartTime.Value,
                                SiteLocationId = dto.SiteLocationId,
                            }
                        );
                        // The start passes if nothing is found, if the found shift has this DTO's
                        // Id, or if the found Id is Guid.Empty. For example, a new shift whose
                        // start is found on shift T yields false.
                        return returnedDTO.Entity == null || returnedDTO.Entity.Id == dto.Id || returnedDTO.Entity.Id == Guid.Empty;
                    }
                }
            }
        }
        return true;
    }
}
