/*
 * Response exposing one CheckDigitDTO through a property named GLN, null unless it is set.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class TransferPointGLNResponse : CustomResponse
    {
       public CheckDigitDTO GLN { get; set; }

    }
}
