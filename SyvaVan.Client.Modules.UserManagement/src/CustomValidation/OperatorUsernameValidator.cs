/*
 * Checks an operator's username for uniqueness by asking the server synchronously for the operator
 * that holds it. The rule passes when no operator has that name or when the name belongs to the
 * operator being validated. The username is read from the DTO, not from the validated property
 * value.
 */
using System;
using System.ComponentModel.Composition;
using FluentValidation;
using FluentValidation.Validators;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation.Core.CustomValidation;

namespace SyvaVan.Client.Modules.UserManagement.CustomValidation
{
    /// <summary>
    /// An operator username must not belong to another operator (GetOperatorByUsernameRequest).
    /// </summary>
    [Export(typeof(IOperatorUsernameValidator))]
    public class OperatorUsernameValidator : PropertyValidator, IOperatorUsernameValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;

        [ImportingConstructor]
        public OperatorUsernameValidator(ISyncDispatcherService dispatcherService)
            : base("{PropertyName} is already in use")
        {
            _dispatcherService = dispatcherService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            // Outside an OperatorFullDTO validation, or with a null or empty username, the rule
            // passes without sending any request.
            var parentContext = context.ParentContext as ValidationContext<OperatorFullDTO>;
            if (parentContext != null)
            {
                var dto = parentContext.InstanceToValidate;
                if (dto != null && !string.IsNullOrEmpty(dto.Username))
                {
                    var response = _dispatcherService.DispatchRequest<GetOperatorByUsernameRequest, OperatorResponse>(new GetOperatorByUsernameRequest { Username = dto.Username });
                    // Passes when nothing is found, when the found id matches the DTO's id, or
                    // when the found id is Guid.Empty. For example, giving operator A a username
                    // already held by operator B fails.
                    return response.Entity == null || response.Entity.Id == dto.Id || response.Entity.Id == Guid.Empty;
                }
            }
            return true;
        }
    }
}
