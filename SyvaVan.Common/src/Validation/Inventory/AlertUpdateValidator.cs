/*
 * Declares FluentValidation rules for an inventory alert update inside a rule set named "Basic",
 * so they run only when a caller asks for that set; optional counters and dates are checked only
 * when they hold a value.
 */
using SyvaVan.Common.TransferObjects.Inventory;
using FluentValidation;

namespace SyvaVan.Common.Validation.Inventory
{
    public sealed class AlertUpdateValidator : AbstractValidator<AlertUpdateFullDTO>
    {
        /// <summary>
        /// Constructor to add all Validation rules 
        /// </summary>
        public AlertUpdateValidator()
        {
            RuleSet("Basic", () =>
            {

                RuleFor(a => a.Message).Length(0, 255);
                RuleFor(a => a.FlagFirstCycle).InclusiveBetween(0, 99999).When(a => a.FlagFirstCycle.HasValue);
                RuleFor(a => a.FlagNextCycle).InclusiveBetween(0, 99999).When(a => a.FlagNextCycle.HasValue);
                RuleFor(a => a.FlagOccurence).InclusiveBetween(0, 99999).When(a => a.FlagOccurence.HasValue);
                // The expiry must exist and fit SQL Server's datetime range only when IsExpirable
                // is true; a null or false IsExpirable skips this rule.
                RuleFor(a => a.FlagMessageExpiry).NotNull().InclusiveBetween(System.Data.SqlTypes.SqlDateTime.MinValue.Value, System.Data.SqlTypes.SqlDateTime.MaxValue.Value).When(a => a.IsExpirable.HasValue && a.IsExpirable.Value);
                // Fires only when IsExpirable is explicitly false, not null, and the alert locks
                // on read; then IsRecurringEvent may not be true.
                RuleFor(a => a.IsRecurringEvent).NotEqual(true).When(a => a.IsLockedWhenMsgRead == true && a.IsExpirable.HasValue && a.IsExpirable.Value == false).WithMessage("A recurring event with no expiry date can not be locked");
                RuleFor(a => a.TriggerDate).InclusiveBetween(System.Data.SqlTypes.SqlDateTime.MinValue.Value, System.Data.SqlTypes.SqlDateTime.MaxValue.Value).When(a => a.TriggerDate.HasValue);
            });
        }
    }
}
