using System;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// Shared workstation settings: printers, display flags and last-login details for the header
    /// and full forms.
    /// </summary>
    public abstract class WorkstationDTO : VersionedObject
    {
        #region Properties

        /// <summary>
        /// Gets or sets the proper name of the workstation.
        /// </summary>
        public string WorkstationName { get; set; }

        /// <summary>
        /// Gets or sets an abbreviation for the workstation GUI labels.
        /// </summary>
        public string Nickname { get; set; }

        /// <summary>
        /// Gets or sets the name of the laser printer.
        /// </summary>
        public string LaserPrinter { get; set; }

        /// <summary>
        /// Gets or sets the name of the barcode label printer.
        /// </summary>
        public string LabelPrinter { get; set; }

        /// <summary>
        /// Gets or sets the name of the instrument tag printer.
        /// </summary>
        public string TagPrinter { get; set; }

        /// <summary>
        /// Indicates whether the barcode scanner will only display
        /// scans and not raise events, e.g. used by RFID or camera
        /// applications that run in conjunction with the CSSD. 
        /// </summary>
        public bool DisplayScreenOnly { get; set; }

        /// <summary>
        /// Indicates whether touch-screen functionality, e.g. on-screen
        /// keypads automatically pop up when something on the user-interface
        /// is focused, can be used.
        /// </summary>
        public bool IsTouchScreen { get; set; }

        public bool AllowIAPOnScreenChecklist { get; set; }

        /// <summary>
        /// Last-login fields hold names as text rather than identifiers; LastLoginDate is null
        /// until set.
        /// </summary>
        public string LastLoginName { get; set; }

        public string LastLoginSiteLocationName { get; set; }

        public DateTime? LastLoginDate { get; set; }

        /// <summary>
        /// Module name as text, not a ModuleEnum.
        /// </summary>
        public string CurrentModuleName { get; set; }

        #endregion
    }
}
