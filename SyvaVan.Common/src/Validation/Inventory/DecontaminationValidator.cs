/*
 * Checks a decontamination record: consignee, reasons, description and reference sit in the Basic
 * rule set, and the contamination-type check sits in FluentValidation's default rule set, so the
 * rule sets a caller names decide which rules run.
 */
using System;
using FluentValidation;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Inventory.CustomValidation;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Validation.Inventory
{
    public sealed class DecontaminationValidator : AbstractValidator<DecontaminationDTO>
    {

        public DecontaminationValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(d => d.RepairServiceLocationId).NotNull().WithMessage("Please select Consignee.");
                RuleFor(d => d.ContaminationReason).NotEmpty().When(d => d.IsContaminationReasonRequired).Length(1, 255);
                // A null IsDecontaminated counts as not decontaminated, so the reason is then
                // required.
                RuleFor(d => d.DecontaminationReason).NotEmpty().When(d => !(d.IsDecontaminated.HasValue && d.IsDecontaminated.Value)).Length(1, 255);
                RuleFor(d => d.Description).NotNull().When(d => d.IsAdhoc).Length(1, 60);
                RuleFor(d => d.Reference).Length(0, 60).When(d => d.IsAdhoc);
            });

            // This check only applies when IsContaminated is explicitly true.
            RuleFor(d => d.ContaminationTypeIds).NotEmpty().WithMessage("At least one Contaminaton Type Must Be Selected").When(d => d.IsContaminated.HasValue && d.IsContaminated == true);
        }
    }
}
