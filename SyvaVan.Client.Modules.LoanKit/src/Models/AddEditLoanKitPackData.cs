/*
 * Dialog model holding a pack description and its maximum allowed length.
 */
namespace SyvaVan.Client.Modules.LoanKit.Models
{
    public sealed class AddEditLoanKitPackData 
    {
        public string Description { get; set; }

        public int MaxDescriptionLength { get; set; }
    }
}
