/*
 * Validates a stock item DTO. The Basic rule set holds the field checks: required type and
 * description, length limits on optional text that apply only when a value is present,
 * non-negative amounts, and requirements tied to the item type. The injected user code validator
 * sits outside that rule set.
 */
using FluentValidation;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Inventory.CustomValidation;

namespace SyvaVan.Common.Validation.Inventory
{
	public sealed class StockValidator : AbstractValidator<StockFullDTO>
	{
        /// <summary>
        /// Accepts runs of non-space characters separated by whitespace, so "AB 12" passes while "
        /// AB" or "AB " fails. An empty string also fails, which is why the rules that use it skip
        /// empty codes.
        /// </summary>
        private const string RegExPreventLeadingAndTrailingSpaces = @"^[^\s]+(\s+[^\s]+)*$";

		public StockValidator(ISettingsReader settingsReader, IStockUserCodeValidator stockUserCodeValidator, IStockDescriptionLengthValidator stockDescriptionLengthValidator)
		{
			RuleSet(ValidationLevel.Basic.ToString(), () =>
			{
				RuleFor(s => s.ItemTypeId).NotEmpty();

                RuleFor(s => s.UserCode)
                    .Length(1, 30)
                    .When(s => !string.IsNullOrEmpty(s.UserCode));

                RuleFor(s => s.UserCode)
                    .Matches(RegExPreventLeadingAndTrailingSpaces)
                    .When(s => !string.IsNullOrEmpty(s.UserCode))
                    .WithMessage("User code incorrect format. Remove leading or trailing spaces");

                RuleFor(s => s.Description).NotEmpty();
                RuleFor(s => s.Description).SetValidator(stockDescriptionLengthValidator)
                    .When(p => !string.IsNullOrEmpty(p.Description));

                RuleFor(s => s.ReferenceNo).Length(1,12).When(s => !string.IsNullOrEmpty(s.ReferenceNo));

                RuleFor(s => s.SerialNumber).Length(1,24).When(s => !string.IsNullOrEmpty(s.SerialNumber));

                RuleFor(s => s.CasePrice).GreaterThanOrEqualTo(0);
                RuleFor(s => s.Charge).GreaterThanOrEqualTo(0);
                RuleFor(s => s.StockSMV).GreaterThanOrEqualTo(0);
                RuleFor(s => s.ComplexityRating).InclusiveBetween(0,100);

				// Sub components must carry a reference number, and error messages call it "Part
				// No".
				RuleFor(s => s.ReferenceNo)
					.NotEmpty()
					.When(s => s.ItemTypeEnum == LookupNameEnum.SubComponent)
					.WithName("Part No");

				// Fails with "Product Code does not exist" only when ProductCodeInvalid is true
				// and ProductCodeId is null.
				RuleFor(s => s.ProductCodeId)
					.NotNull()
					.When(s => s.ProductCodeInvalid)
					.WithMessage("Product Code does not exist");

                RuleFor(s => s.IsBatchNumberRequired)
                    .NotNull()
                    .When(s => s.ItemTypeEnum == LookupNameEnum.Implant);
			});
		
            RuleFor(s => s.UserCode)
						.SetValidator(stockUserCodeValidator)
						.When(s => !string.IsNullOrEmpty(s.UserCode));
		}
	}
}
