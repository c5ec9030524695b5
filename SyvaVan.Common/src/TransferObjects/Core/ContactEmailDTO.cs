namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// Contains contacts
    /// </summary>
    public class ContactEmailDTO : TransferObject
    {
        #region Public Properties
        /// <summary>
        /// Gets or sets the name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the email
        /// </summary>
        public string Email { get; set; }
        /// <summary>
        /// Gets or sets whether this is self
        /// </summary>
        public bool IsSelf { get; set; }

        public string Description
        {
            // Formats as Name[Email]. A null part becomes empty, so a contact with no email gives
            // "Name[]".
            get { return this.Name + "["+ this.Email +"]"; }
        }
        #endregion
    }
}
