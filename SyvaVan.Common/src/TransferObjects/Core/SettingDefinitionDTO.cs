/*
 * Describes a setting's fixed attributes: active flag, enum reference code, description, user
 * prompt and data type.
 */
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// Data-transfer object representing a system setting's static definition
    /// attributes.
    /// </summary>
    public sealed class SettingDefinitionDTO : TransferObject
    {
        #region Properties

        public bool IsActive { get; set; }

        public SettingEnum ReferenceCode { get; set; }

        public string Description { get; set; }

        public string UserPrompt { get; set; }

        /// <summary>
        /// Nothing here checks that the value slot a setting fills matches this data type.
        /// </summary>
        public SettingDefinitionDataType DataType { get; set; }

        #endregion
    }
}
