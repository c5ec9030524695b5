/*
 * Pairs an optional true/false value with display text describing it.
 */
namespace SyvaVan.Client.Modules.StockManagement.ViewModels
{
    public class BooleanDescriptionModel
    {        
        public bool? Value { get; set; }
        public string Description { get; set; }
    }
}
