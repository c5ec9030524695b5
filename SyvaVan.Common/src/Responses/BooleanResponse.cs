/*
 * Returns one boolean result alongside the inherited success flag and failure reason.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses
{
    public class BooleanResponse : CustomResponse
    {
        public bool Response { get; set; }
    }
}
