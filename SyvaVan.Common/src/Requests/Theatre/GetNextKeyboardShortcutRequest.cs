/*
 * Custom request with no payload, so the handler needs nothing from the sender.
 */
using Agatha.Common;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class GetNextKeyboardShortcutRequest : CustomRequest { }
}
