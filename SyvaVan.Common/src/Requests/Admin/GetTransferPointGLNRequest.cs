/*
 * Request whose GLN is a CheckDigitDTO; it overrides no equality members.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    public sealed class GetTransferPointGLNRequest : CustomRequest
    {
        public CheckDigitDTO GLN { get; set; }
    }
}
