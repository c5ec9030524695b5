/*
 * Returns one text value alongside the shared status fields.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses
{
    public class StringResponse : CustomResponse
    {
        public string Response { get; set; }
    }
}
