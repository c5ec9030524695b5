/*
 * Settings for a text prompt: the entered text, prompt, length limit, optional and counter flags,
 * and button text with a fallback.
 */
using System;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    public sealed class QuickTextDTO : TransferObject
    {
        #region Properties

        public string QuickText { get; set; }

        public string UserPrompt { get; set; }

        public int MaxQuickTextLength { get; set; }

        public bool IsTextOptional { get; set; }

        public bool DisplayTextCount { get; set; }

        public string ConfirmButtonText { get; set; }

        /// <summary>
        /// Falls back to OK when ConfirmButtonText is null or empty; text made only of whitespace
        /// is returned as it is.
        /// </summary>
        public string ShowConfirmButtonText
        {
            get
            {
                if(String.IsNullOrEmpty(this.ConfirmButtonText))
                {
                    return "OK";
                }

                return this.ConfirmButtonText;
            }
        }

        #endregion
    }
}
