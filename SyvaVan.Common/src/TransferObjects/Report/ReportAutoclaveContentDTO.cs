using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// DTO for the Autoclave Content Report
    /// </summary>
    public sealed class ReportAutoclaveContentDTO : ReportPackDetailDTO
    {        
        /// <summary>
        /// Tracked Entity Type
        /// </summary>
        public TrackedEntityTypeEnum Type { get; set; }

        /// <summary>
        /// Gets True for a load event, false for an unload
        /// </summary>
        public bool IsLoad { get; set; }

        /// <summary>
        /// Gets a value indicating whether the process failed or passed
        /// </summary>
        public bool IsFail { get; set; }

        /// <summary>
        /// True when the load was canceled.
        /// </summary>
        public bool IsCancel { get; set; }

        /// <summary>
        /// Name of the autoclave unit used for the load or unload
        /// </summary>
        public string AutoclaveName { get; set; }

        /// <summary>
        /// Represents the cycle count of the load if load event.  For unloads, shows the load cycle of the load that this pack was in
        /// </summary>
        public int AutoclaveCycle { get; set; }

        /// <summary>
        /// Gets or sets the notes taken during the load or unload
        /// </summary>
        public string Notes { get; set; }

        /// <summary>
        /// Gets or sets the load status text
        /// </summary>
        public string LoadStatus { get; set; }

        /// <summary>
        /// Gets type string
        /// </summary>
        public string TypeDesc
        {
            // Uses the enum member's name as the display text, so renaming a TrackedEntityTypeEnum
            // member changes what the report shows.
            get
            {
                // A value with no named member in the enum prints as its number.
                return Type.ToString();
            }
        }

        /// <summary>
        /// Gets the result text of an unload
        /// </summary>
        public string ResultText
        {
            // A result only exists for an unload that was not cancelled. The order of these checks
            // decides which flag wins when more than one is set.
            get
            {
                // Loads and cancels give empty text even when IsFail is also true, because this
                // check comes before the fail check.
                if (IsLoad || IsCancel)
                    return string.Empty;

                // An unload that was not cancelled and has IsFail false counts as a pass.
                if (!IsFail)
                    return "Pass";

                // Reached only for an unload that is not cancelled and has IsFail true.
                return "Fail";
            }
        }

        /// <summary>
        ///  Gets or sets true true for an extra process event, false for itrems in a load or set
        /// </summary>
        public bool IsExtraProcess { get; set; }
    }
}
