using FluentValidation;

using SyvaVan.Common.TransferObjects.Inventory;


namespace SyvaVan.Common.Validation.Inventory
{
    /// <summary>
    /// Validation logic for DecontaminationMultiAddDTO dto.
    /// </summary>
    // Using "sealed" to prevent derivation (http://www.ndepend.com/DefaultRules/TrainingCourseInCrossPlatformCA.zip)
    public sealed class DecontaminationMultiAddValidator : AbstractValidator<DecontaminationMultiAddDTO>
    {
        /// <summary>
        /// Declare validation logic.
        /// </summary>
        public DecontaminationMultiAddValidator()
        {
            // Basic validation ensures that there are no NULLs and that array lengths are correct.
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {

                // A null consignee is rejected with this message; any set value passes, since no
                // range is checked here.
                RuleFor(d => d.RepairServiceLocationId)
                                .NotNull()
                                .WithMessage("Please select Consignee.");


                // Required only when the dto flags it; otherwise an empty or overlong reason
                // passes unchecked.
                RuleFor(d => d.ContaminationReason)
                    .NotEmpty()
                    .Length(1, 255)
                    .When(d => (d.IsContaminationReasonRequired));


                // Applies when decontamination is not confirmed, so a null IsDecontaminated counts
                // as not decontaminated and the reason becomes required.
                RuleFor(d => d.DecontaminationReason)
                    .NotEmpty()
                    .Length(1, 255)
                       .When(d => ((d.IsDecontaminated == null) || (bool)d.IsDecontaminated == false));

            });




            // Outside the Basic rule set, so it runs only when the default rules are validated;
            // the error is reported under "ContaminationButton" instead of the property name.
            RuleFor(d => d.ContaminationTypeIds)
                .NotEmpty()
                .WithMessage("At least one Contaminaton Type Must Be Selected")
                .When(d => d.IsContaminated == true)
                .OverridePropertyName("ContaminationButton");


        }
    }
}
