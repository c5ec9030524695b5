/*
 * Keeps trolley descriptions unique. It takes the TrolleyFullDTO under validation, dispatches a
 * GetTrolleyByDescriptionRequest and accepts the value unless the reply names another trolley.
 */
using System;
using System.ComponentModel.Composition;
using FluentValidation;
using FluentValidation.Validators;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.Validation.Despatch.CustomValidation;

namespace SyvaVan.Client.Modules.SettingsManagement.CustomValidation
{
	[Export(typeof(ITrolleyDescriptionValidator))]
	public class TrolleyDescriptionValidator : PropertyValidator, ITrolleyDescriptionValidator
	{
		private readonly ISyncDispatcherService _dispatcherService;

		[ImportingConstructor]
		public TrolleyDescriptionValidator(ISyncDispatcherService dispatcherService)
			: base("{PropertyName} is already in use")
		{
			_dispatcherService = dispatcherService;
		}

		protected override bool IsValid(PropertyValidatorContext context)
		{
			var validationContext = context.ParentContext as ValidationContext<TrolleyFullDTO>;

			if (validationContext != null)
			{
				var washerCart = validationContext.InstanceToValidate;

				if (washerCart != null && !String.IsNullOrEmpty(washerCart.Description))
				{
					var response = _dispatcherService.DispatchRequest<GetTrolleyByDescriptionRequest, TrolleyResponse>
						(new GetTrolleyByDescriptionRequest { Description = washerCart.Description });

					// Example: while editing trolley A, a reply carrying A's own Id passes. A
					// reply carrying trolley B's Id fails, unless B's Id is Guid.Empty.
					return response.Entity == null || response.Entity.Id == washerCart.Id || response.Entity.Id == Guid.Empty;
				}
			}

			return true;
		}
	}
}
