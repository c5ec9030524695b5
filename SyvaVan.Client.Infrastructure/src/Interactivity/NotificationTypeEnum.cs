/*
 * Three notification severities, declared in the order information, warning, error.
 */
namespace SyvaVan.Client.Infrastructure.Interactivity {
    public enum NotificationTypeEnum {
        Information, Warning, Error
    }
}
