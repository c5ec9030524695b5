/*
 * Two ribbon image sizes; Large is first and so is the enum's default value.
 */
namespace SyvaVan.Client.Infrastructure.Util
{
    public enum RibbonImageSize
    {
        Large,
        Small
    }
}
