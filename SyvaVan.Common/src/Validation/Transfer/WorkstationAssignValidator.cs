/*
 * Validates a transfer workstation's assignment settings, all within the Basic rule set. It
 * requires a copy count of 0–99, a selected transfer point, and each of the receive, return,
 * onward-transfer, deliver and print-option flags.
 */
#region

using FluentValidation;
using SyvaVan.Common.TransferObjects.Transfer;

#endregion

namespace SyvaVan.Common.Validation.Transfer
{
    public sealed class WorkstationAssignValidator : AbstractValidator<TransferWorkstationDTO>
    {
        #region Constructor

        public WorkstationAssignValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
                                                      {
                                                          // InclusiveBetween counts both ends, so 0 and 99
                                                          // copies pass while -1 or 100 fail.
                                                          RuleFor(x => x.DefaultCopies).NotNull().InclusiveBetween(0, 99);
                                                          RuleFor(x => x.IsDisplayPrintOption).NotNull();
                                                          // When no transfer point is set, this custom text
                                                          // replaces the default NotNull message.
                                                          RuleFor(x => x.TransferPointId)
                                                              .NotNull()
                                                              .WithMessage("Please select Transfer Point");
                                                          RuleFor(x => x.IsReceive).NotNull();
                                                          RuleFor(x => x.IsReturn).NotNull();
                                                          RuleFor(x => x.IsTransferOnwards).NotNull();
                                                          RuleFor(x => x.IsDeliver).NotNull();
                                                      });
        }

        #endregion
    }
}
