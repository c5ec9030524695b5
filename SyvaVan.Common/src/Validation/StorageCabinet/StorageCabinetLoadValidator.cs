/*
 * Registers an empty Basic rule set for a storage cabinet load, so validating with that rule set
 * always reports no failures.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.StorageCabinet;
namespace SyvaVan.Common.Validation.StorageCabinet 
{
   
  
    public sealed class StorageCabinetLoadValidator : AbstractValidator<StorageCabinetLoadDTO>
    {
        public StorageCabinetLoadValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(),
                    () =>
                    {
                    });
        }
    }
}
