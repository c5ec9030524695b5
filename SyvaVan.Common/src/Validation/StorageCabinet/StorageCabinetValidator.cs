/*
 * Validates a storage cabinet's name entirely within Basic: it must be non-blank and at most 50
 * characters, and it must also pass the injected name validator.
 */
using SyvaVan.Common.TransferObjects.StorageCabinet;
using SyvaVan.Common.Validation.StorageCabinet.CustomValidation;
using FluentValidation;

namespace SyvaVan.Common.Validation.StorageCabinet 
{
  
    public sealed class StorageCabinetValidator : AbstractValidator<StorageCabinetFullDTO>
    {
        public StorageCabinetValidator(IStorageCabinetNameValidator storageCabinetNameValidator)
        {
            
            RuleSet(ValidationLevel.Basic.ToString(),
                    () =>
                    {
                        
                                RuleFor(a => a.Name)
                                    .NotEmpty()
                                    .Length(1, 50);

                                // Being inside Basic, this injected check runs only when that rule
                                // set is requested, not with the default rules.
                                RuleFor(a => a.Name)
                                    .SetValidator(storageCabinetNameValidator);

                        
                    });
        }
    }
}
