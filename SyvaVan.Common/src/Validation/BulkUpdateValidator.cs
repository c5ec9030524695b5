/*
 * Runs only when the named rule set is chosen, and checks reference and serial numbers against one
 * shared pattern.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Validation
{
    public sealed class BulkUpdateValidator :
    AbstractValidator<StockUpdateChangesDTO>
    {
        public BulkUpdateValidator()
        {
            RuleSet("BulkUpdateValidator", () =>
            {
                // The lookaheads require at least one digit and one letter within 8 to 16 letters
                // or digits, so "AB123456" passes and "12345678" fails.
                RuleFor(w => w.ReferenceNo).Matches("^(?=.*\\d)(?=.*[a-zA-Z])[0-9a-zA-Z]{8,16}$");
                RuleFor(w => w.SerialNumber).Matches("^(?=.*\\d)(?=.*[a-zA-Z])[0-9a-zA-Z]{8,16}$");
            });
        }
    }
}
