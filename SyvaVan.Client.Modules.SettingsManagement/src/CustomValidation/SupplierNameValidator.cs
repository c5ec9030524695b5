/*
 * Rejects a supplier name that already belongs to a different supplier. It is a FluentValidation
 * property check exported through MEF. It sends a lookup by name through the dispatcher service,
 * reads the response at once and compares the returned Id with the Id of the SupplierFullDTO being
 * validated.
 */
using System;
using System.ComponentModel.Composition;
using FluentValidation;
using FluentValidation.Validators;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Validation.Admin.CustomValidation;

namespace SyvaVan.Client.Modules.SettingsManagement.CustomValidation
{
	[Export(typeof(ISupplierNameValidator))]
	public class SupplierNameValidator : PropertyValidator, ISupplierNameValidator
	{
		private readonly ISyncDispatcherService _dispatcherService;

		[ImportingConstructor]
		public SupplierNameValidator(ISyncDispatcherService dispatcherService)
			: base("{PropertyName} is already in use")
		{
			_dispatcherService = dispatcherService;
		}

		protected override bool IsValid(PropertyValidatorContext context)
		{
			var validationContext = context.ParentContext as ValidationContext<Common.TransferObjects.Admin.SupplierFullDTO>;

			if (validationContext != null)
			{
				var supplier = validationContext.InstanceToValidate;

				if (supplier != null && !String.IsNullOrEmpty(supplier.Name))
				{
					var response = _dispatcherService.DispatchRequest<GetSupplierByNameRequest, SupplierResponse>
						(new GetSupplierByNameRequest { Name = supplier.Name });

					// Passes when no supplier matched, when the match is this same supplier being
					// edited, or when the returned entity carries an empty Guid Id.
					return response.Entity == null || response.Entity.Id == supplier.Id || response.Entity.Id == Guid.Empty;
				}
			}

			return true;
		}
	}
}
