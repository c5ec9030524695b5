namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Description of StoreLocationFullDTO.
    /// </summary>
    public class StoreLocationFullDTO : StoreLocationDTO
    {
        /// <summary>
        /// Has stock identifier - Is this store location in use?
        /// </summary>
        public bool HasStock { get; set; }

        /// <summary>Distinct store location one</summary>
        public string label1 { get; set; }

        /// <summary>Distinct store location two</summary>
        public string label2 { get; set; }

        /// <summary>Distinct store location three</summary>
        public string label3 { get; set; }
    }
}
