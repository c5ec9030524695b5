/*
 * Rejects a scan value modifier whose prefix and suffix pair is already used by another modifier.
 * It is a FluentValidation property validator exported through MEF under
 * IScanValueModifierDuplicateValidator, and it uses an injected synchronous dispatcher. IsValid
 * sends both values in one lookup and judges the returned entity by its Id.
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

[Export(typeof(IScanValueModifierDuplicateValidator))]
public class ScanValueModifierDuplicateValidator : PropertyValidator, IScanValueModifierDuplicateValidator
{
    private readonly ISyncDispatcherService _dispatcherService;

    /// <summary>
    /// The base message here names the prefix and suffix combination rather than a single property,
    /// because the check covers two fields.
    /// </summary>
    [ImportingConstructor]
    public ScanValueModifierDuplicateValidator(ISyncDispatcherService dispatcherService)
        : base("This combination of prefix and suffix is already in use")
    {
        _dispatcherService = dispatcherService;
    }

    protected override bool IsValid(PropertyValidatorContext context)
    {
        if (context.ParentContext is ValidationContext<ScanValueModifierFullDTO> genericContext)
        {
            var dto = genericContext.InstanceToValidate;
            // A lookup is sent when at least one of Prefix or Suffix is non-empty. If both are
            // null or empty, the value passes with no request.
            if (dto != null && (!string.IsNullOrEmpty(dto.Prefix) || !string.IsNullOrEmpty(dto.Suffix)))
            {
                var returnedDTO = _dispatcherService.DispatchRequest<GetScanValueModifierByPrefixAndSuffixRequest, ScanValueModifierResponse>(new GetScanValueModifierByPrefixAndSuffixRequest { Prefix = dto.Prefix, Suffix = dto.Suffix });
                // For example, prefix "P" with an empty suffix is looked up as that pair; a match
                // on another modifier's Id fails, while a match on this Id or on Guid.Empty
                // passes.
                return returnedDTO.Entity == null || returnedDTO.Entity.Id == dto.Id || returnedDTO.Entity.Id == Guid.Empty;
            }
        }
        return true;
    }
}
