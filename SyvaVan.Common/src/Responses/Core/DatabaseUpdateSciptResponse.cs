/*
 * Adds to CustomResponse a ScriptsToProcess list of strings, null until assigned, and a free-text
 * Message.
 */
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class DatabaseUpdateSciptResponse : CustomResponse
    {
        public List<string> ScriptsToProcess { get; set; }
        public string Message { get; set; }
    }
}
