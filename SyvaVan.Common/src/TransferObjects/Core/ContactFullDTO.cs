namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// Adds address, phone and website details to the name and email inherited from ContactDTO.
    /// </summary>
    public sealed class ContactFullDTO : ContactDTO
    {
        #region Properties

        /// <summary>
        /// Site address.
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// Site town.
        /// </summary>
        public string Town { get; set; }

        /// <summary>
        /// Site county.
        /// </summary>
        public string County { get; set; }

        /// <summary>
        /// Site post code.
        /// </summary>
        public string Postcode { get; set; }

        /// <summary>
        /// Site country.
        /// </summary>
        public string Country { get; set; }

        /// <summary>
        /// Site telephone number.
        /// </summary>
        public string Telephone { get; set; }

        /// <summary>
        /// Site mobile number.
        /// </summary>
        public string Mobile { get; set; }

        /// <summary>
        /// Site fax number.
        /// </summary>
        public string Fax { get; set; }

        /// <summary>
        /// Site website address.
        /// </summary>
        public string Website { get; set; }

        /// <summary>
        /// Flag carried with the contact about whether EmailAddress is required; nothing in this
        /// class enforces it.
        /// </summary>
        public bool MandatoryEmail { get; set; }
        #endregion
    }
}
