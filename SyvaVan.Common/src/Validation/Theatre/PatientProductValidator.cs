using FluentValidation ;
using SyvaVan.Common.TransferObjects.Theatre ;

namespace SyvaVan.Common.Validation.Theatre
{
	/// <summary>
	/// Validates a theatre patient product; every rule sits in the Basic rule set, so validating
	/// without naming that rule set checks none of them.
	/// </summary>
	public sealed class PatientProductValidator : AbstractValidator<PatientProductDTO>
	{
		#region    CONSTRUCTORS
		public PatientProductValidator()
		{
			RuleSet
				(

					ValidationLevel.Basic.ToString(),
					delegate
					{
						// Applies regardless of product type. Batch, supplier, cost and quantity
						// are only checked when the type's matching enable flag is true.
						RuleFor(t => t.TheatreProduct.Name).NotEmpty().Length(1, 50);

						//Must have a lot number if lot number enabled
						RuleFor(t => t.Batch)
							.NotEmpty()
							.Length(1, 25)

							.When(t => { return t.TheatreProduct.TheatreProductType.IsEnableLotNumber; })
							.WithMessage("Lot Must Be Entered");

						//Must have supplier if required

						RuleFor(t => t.SupplierId)
							.NotEmpty()
							.When(t => { return t.TheatreProduct.TheatreProductType.IsEnableSupplier; });

						//Must have a cost if cost enabled
						RuleFor(t => t.Cost)
							.GreaterThan(0)
							.When(t => { return t.TheatreProduct.TheatreProductType.IsEnableCost; });

						//Must have a quantity if quantity enabled
						RuleFor(t => t.Quantity)
							.GreaterThan(0)
							.When(t => { return t.TheatreProduct.TheatreProductType.IsEnableQuantity; });


					});



		}

		#endregion  //CONSTRUCTORS

	}
}
