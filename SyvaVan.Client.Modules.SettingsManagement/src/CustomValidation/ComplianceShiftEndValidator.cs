/*
 * Rejects a compliance shift whose end day and end time are already used by another shift. It is a
 * FluentValidation property validator exported through MEF under IComplianceShiftEndValidator and
 * built with an injected synchronous dispatcher. IsValid copies EndDay, EndTime and SiteLocationId
 * from the DTO into one request and judges the single entity returned.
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

[Export(typeof(IComplianceShiftEndValidator))]
public class ComplianceShiftEndValidator : PropertyValidator, IComplianceShiftEndValidator
{
    private readonly ISyncDispatcherService _dispatcherService;

    [ImportingConstructor]
    public ComplianceShiftEndValidator(ISyncDispatcherService dispatcherService)
        : base("{PropertyName} is already in use")
    {
        _dispatcherService = dispatcherService;
    }

    /// <summary>
    /// The check is skipped and returns true if the context is not for a ComplianceShiftFullDTO or
    /// the DTO is null.
    /// </summary>
    protected override bool IsValid(PropertyValidatorContext context)
    {
        if (context.ParentContext is ValidationContext<ComplianceShiftFullDTO> genericContext)
        {
            var dto = genericContext.InstanceToValidate;
            if (dto != null)
            {
                // Both EndDay and EndTime must hold values before any request is sent. If either
                // is null, for example an end day with no time yet, the value passes, because
                // .Value on an empty nullable would throw.
                if (dto.EndDay.HasValue)
                {
                    if (dto.EndTime.HasValue)
                    {
                        // The request also carries the DTO's SiteLocationId alongside the end day
                        // and time.
                        var returnedDTO = _dispatcherService.DispatchRequest<GetComplianceByShiftEndRequest, ComplianceShiftResponse>(new GetComplianceByShiftEndRequest
                            {
                                EndDay = dto.EndDay.Value,
                                EndTime = dto.EndTime.Value,
                                SiteLocationId = dto.SiteLocationId,
                            }
                        );
                        // For example, if shift S is edited and the lookup returns S, the result
                        // is true; if it returns another shift T, the result is false. No entity,
                        // or one whose Id is Guid.Empty, also passes.
                        return returnedDTO.Entity == null || returnedDTO.Entity.Id == dto.Id || returnedDTO.Entity.Id == Guid.Empty;
                    }
                }
            }
        }
        return true;
    }
}
