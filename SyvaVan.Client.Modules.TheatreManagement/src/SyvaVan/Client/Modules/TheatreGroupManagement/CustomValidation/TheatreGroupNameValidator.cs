/*
 * Rejects a theatre group name that another group already uses. FluentValidation calls IsValid,
 * which fetches the group with that name through the injected synchronous dispatcher. It passes
 * unless the match has a non-empty Id different from the group's.
 */
using System;
using System.ComponentModel.Composition;
using FluentValidation;
using FluentValidation.Validators;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Responses.Theatre;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Common.Validation.Theatre.CustomValidation;

namespace SyvaVan.Client.Modules.TheatreGroupManagement.CustomValidation
{
    /// <summary>
    /// Exported to MEF as ITheatreGroupNameValidator; the importing constructor receives the
    /// dispatcher.
    /// </summary>
    [Export(typeof(ITheatreGroupNameValidator))]
    public class TheatreGroupNameValidator : PropertyValidator, ITheatreGroupNameValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;
        [ImportingConstructor]
        public TheatreGroupNameValidator(ISyncDispatcherService dispatcherService)
            : base("{PropertyName} is already in use")
        {
            _dispatcherService = dispatcherService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            var parentContext = context.ParentContext as ValidationContext<TheatreGroupFullDTO>;
            if (parentContext != null)
            {
                var obj = parentContext.InstanceToValidate;
                // No lookup is made for a null group or an empty name; both pass.
                if (obj != null && !string.IsNullOrEmpty(obj.Name))
                {
                    var response = _dispatcherService.DispatchRequest<GetTheatreGroupByNameRequest, TheatreGroupResponse>(
                        new GetTheatreGroupByNameRequest { Name = obj.Name });
                    // A match with the group's own Id is the record being edited, so saving it
                    // unchanged does not fail.
                    return response.Entity == null || response.Entity.Id == obj.Id || response.Entity.Id == Guid.Empty;
                }
            }
            return true;

        }
    }


}
