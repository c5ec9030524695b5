/*
 * Validates a pack alert under the Basic rule set; which rules apply depends on whether the alert
 * fires on a cycle count (IsCycleTrigger) or on a date.
 */
using System.Data.SqlTypes;
using FluentValidation;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Validation.Inventory
{
    public sealed class PackAlertValidator : AbstractValidator<PackAlertDTO>
    {
        #region Constructors
        public PackAlertValidator()
        {
            // Each rule stops at its first failing check, so a null expiry or trigger date reports
            // only the null error, not a range error as well.
            this.CascadeMode = FluentValidation.CascadeMode.StopOnFirstFailure;
            this.RuleSet(ValidationLevel.Basic.ToString(), 
                delegate()
                {
                    this.RuleFor(a => a.FlagMessage).Length(1, 255);
                    this.RuleFor(a => a.FlagCycle).InclusiveBetween(0, 99999).When(a => a.IsCycleTrigger);
                    // Keeps the expiry within the range SQL Server's datetime type can store.
                    this.RuleFor(a => a.FlagMessageExpiry).NotNull().InclusiveBetween(SqlDateTime.MinValue.Value, SqlDateTime.MaxValue.Value).When(a => a.IsCycleTrigger && a.IsExpirable);
                    this.RuleFor(a => a.IsRecurringEvent).NotEqual(true).When(a => a.IsCycleTrigger && a.IsLockedWhenMsgRead && !a.IsExpirable).WithMessage("A recurring event with no expiry date can not be locked");
                    this.RuleFor(a => a.TriggerDate).NotNull().InclusiveBetween(SqlDateTime.MinValue.Value, SqlDateTime.MaxValue.Value).When(a => a.IsCycleTrigger == false);
                    // The When guards both checks; e.g. reactivating with current lot 12, past
                    // first cycle 10, rejects a next cycle of 11.
                    this.RuleFor(a => a.FlagNextCycle).NotNull().WithMessage("If you are reactivating an alert then you must set next flag cycle")
                        .GreaterThanOrEqualTo(a => a.PackCurrentLotNumber)
                            .When(a => a.IsCycleTrigger && a.OriginalyInactive && a.IsActiveEvent && (a.PackCurrentLotNumber > a.FlagFirstCycle))
                            .WithMessage("If you are reactivating an alert then you must set next flag cycle");
                });
        }
        #endregion
    }
}
