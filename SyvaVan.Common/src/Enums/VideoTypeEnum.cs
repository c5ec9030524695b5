/*
 * Video formats, each tagged with a Description attribute holding its file extension.
 */
using System.ComponentModel;

namespace SyvaVan.Common.Enums
{
    public enum VideoTypeEnum
    {
        [Description(".mp4")]
        Mp4 = 0
    }
}
