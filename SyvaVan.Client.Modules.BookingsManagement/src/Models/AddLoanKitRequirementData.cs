namespace SyvaVan.Client.Modules.BookingsManagement.Models
{
    /// <summary>
    /// This is used in the add loan kit requirement child window to fill the text box
    /// </summary>
    public sealed class AddLoanKitRequirementData
    {
        #region Properties

        // Gets or sets the MaxLength of the TextBox on Child Window
        public int MaxDescriptionLength { get; set; }

        // Gets or sets the Description of the Loan Kit Requirement
        public string Description { get; set; }

        #endregion
    }
}
