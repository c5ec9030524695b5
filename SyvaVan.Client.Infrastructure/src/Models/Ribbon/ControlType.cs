/*
 * Kinds of ribbon control: a plain button, a menu button or a menu item.
 */
namespace SyvaVan.Client.Infrastructure.Models.Ribbon
{
    public enum ControlType
    {
        Button,
        MenuButton,
        MenuItem
    }
}
