namespace SyvaVan.Client.Modules.WorkstationManagement.Interactivity
{
    /// <summary>
    /// Settings for the edit-quantity dialog; nothing here makes SelectedQuantity stay at or below
    /// MaximumQuantity.
    /// </summary>
    public sealed class EditQuantityParams
    {
        #region Properties

        /// <summary>
        /// Field Label Value
        /// </summary>
        public string Label
        {
            set;
            get;
        }

        /// <summary>
        /// The default value when this dialog loads for the first time
        /// </summary>
        public int SelectedQuantity
        {
            set; get;
        }

        /// <summary>
        /// Maximum value that can be set
        /// </summary>
        public int MaximumQuantity
        {
            set; get;
        }
        #endregion
    }

}
