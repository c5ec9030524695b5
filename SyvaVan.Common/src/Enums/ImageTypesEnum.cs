using System.ComponentModel;

namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// No values are given, so members count from 0 in order. Jpg and Jpeg are separate members,
    /// and both must be checked to accept either extension.
    /// </summary>
    public enum ImageTypesEnum
    {
        /// <summary>
        /// Image file extension for Joint Bitmap Image
        /// </summary>
        [Description(".Jpg")]
        Jpg,

        /// <summary>
        /// Image file extension for Joint Bitmap Image
        /// </summary>
        [Description(".Jpeg")]
        Jpeg,

        /// <summary>
        /// Image file extension for Portable Network Graphics
        /// </summary>
        [Description(".Png")]
        Png,

        /// <summary>
        /// Image file extension for Windows Icons
        /// </summary>
        [Description(".Ico")]
        Ico,

        /// <summary>
        /// Image file extension for Enhanced Windows MetaFiles
        /// </summary>
        [Description(".Emf")]
        Emf,

        /// <summary>
        /// Image file extension for Windows MetaFiles
        /// </summary>
        [Description(".Wmf")]
        Wmf
    }
}
