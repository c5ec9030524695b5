/*
 * Under the Basic rule set, a request to send a trolley for repair needs both a reason and a
 * repair service location.
 */
namespace SyvaVan.Common.Validation.Despatch
{
    using FluentValidation;

    using SyvaVan.Common.TransferObjects.Despatch;

    public sealed class TrolleyRepairServiceValidator : AbstractValidator<DespatchTrolleySendToRepairServiceDTO>
    {
        public TrolleyRepairServiceValidator()
        {
            this.RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                // NotEmpty already rejects empty text, so the length rule mostly caps the reason
                // at 150 characters.
                this.RuleFor(t => t.Reason).NotEmpty().Length(1, 150);
                this.RuleFor(t => t.RepairServiceLocationId).NotEmpty();
            });
        }
    }
}
