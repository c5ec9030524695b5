/*
 * Requires a machine and a cycle in a machine-cycle report filter; both rules run only when the
 * Basic ruleset is requested.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Validation.Report
{
    public sealed class MachineCycleContentValidator : AbstractValidator<ReportMachineCycleContentFilterDTO>
    {
        public MachineCycleContentValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(d => d.MachineId).NotEmpty();
                RuleFor(d => d.Cycle).NotEmpty();
            });
        }
    }
}
