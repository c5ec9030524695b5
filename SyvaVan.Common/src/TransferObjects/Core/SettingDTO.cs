/*
 * Holds one setting's value in typed slots, alongside its definition, site and change flag.
 */
using System;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// Data-transfer object representing a system setting and its attributes.
    /// </summary>
    public sealed class SettingDTO : TransferObject
    {
        #region Properties

        public bool IsActive { get; set; }

        public string TextValue { get; set; }

        /// <summary>
        /// The number, date and boolean slots are nullable, so an unset slot reads as null rather
        /// than as a default value.
        /// </summary>
        public double? NumberValue { get; set; }

        public DateTime? DateValue { get; set; }

        public bool? BooleanValue { get; set; }

        public SettingDefinitionDTO SettingDefinition { get; set; }

        public Guid SiteLocationId { get; set; }

        public bool IsChanged { get; set; }

        #endregion
    }
}
