/*
 * Returns a single character to use as the next keyboard shortcut.
 */
namespace SyvaVan.Common.Responses.Theatre
{
    public sealed class NextKeyboardShortcutResponse : CustomResponse
    {
        public char KeyboardShortcut { get; set; }
    }
}
