using System;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// Selection-list request: prompt text, the choices as lookup items, and the chosen item's Id.
    /// </summary>
    public sealed class QuickListDTO : TransferObject
    {
        #region Properties

        /// <summary>
        /// Gets or sets a sequence of key/value pairs for the selection list.
        /// </summary>
        public IEnumerable<ForeignKeyItem> ValueList { get; set; }

        /// <summary>
        /// Gets or sets the selected value.
        /// </summary>
        public Guid SelectedValue { get; set; }

        /// <summary>
        /// Gets or sets the text to use for the prompt at the top of the list.
        /// </summary>
        public String UserPrompt { get; set; }

        #endregion
    }
}
