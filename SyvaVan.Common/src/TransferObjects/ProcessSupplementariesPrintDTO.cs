/*
 * Pairs a main label data source with a quantity and a starting lot for one print request.
 */
namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ProcessSupplementariesPrintDTO : TransferObject
    {
        /// <summary>
        /// Each construction assigns a fresh Guid as Id, so two requests built from the same
        /// arguments still differ by Id.
        /// </summary>
        public ProcessSupplementariesPrintDTO (MainLabelDataSourceDTO dataSource, int quantity, int fromLot)
        {
            this.Id = System.Guid.NewGuid();
            this.DataSource = dataSource;
            this.Quantity = quantity;
            this.FromLot = fromLot;
        }
        
        public MainLabelDataSourceDTO DataSource { get; set; }
        public int Quantity { get; set; }
        public int FromLot { get; set; }
    }
}
