/*
 * Base for device replies, carrying a success flag and an error message.
 */
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.External
{
    public class TrophonRequestDTO : TransferObject
    {
        public string ErrorMessage { get; set; }
        public bool Success { get; set; }
    }
}
