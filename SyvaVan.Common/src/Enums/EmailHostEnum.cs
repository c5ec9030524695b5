/*
 * Email sending hosts with implicit values: LocalHost 0, SendGrid 1.
 */
namespace SyvaVan.Common.Enums
{
    public enum EmailHostEnum
    {
        LocalHost,
        SendGrid
    }
}
