/*
 * Pairs a long enumerated value with its enum form, its enumerated type and a description, with
 * nothing tying them together.
 */
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    public class EnumeratedValuesDTO : VersionedObject
    {
        #region Properties

        public long EnumeratedValue { get; set; }

        public EnumeratedValueEnum EnumeratedValueEnum { get; set; }

        public EnumeratedTypeEnum EnumeratedType { get; set; }

        public string Description { get; set; }

        #endregion
    }
}
