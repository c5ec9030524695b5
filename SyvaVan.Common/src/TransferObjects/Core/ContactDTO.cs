/*
 * Abstract base for contact transfer objects that holds a contact name and email address, and can
 * turn any contact into a foreign-key item.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    public abstract class ContactDTO : ActivatableObject
    {
        #region Constructors

        #endregion

        #region Properties

        /// <summary>
        /// Main contact name.
        /// </summary>
        public string ContactName { get; set; }

        /// <summary>
        /// The contact's email address.
        /// </summary>
        public string EmailAddress { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Builds a new item on each call from the inherited Id and IsActive, with ContactName as
        /// its text.
        /// </summary>
        public ForeignKeyItem ToForeignKeyItem()
        {
            return new ForeignKeyItem(
                this.Id,
                this.ContactName,
                this.IsActive
            );
        }

        #endregion
    }
}
