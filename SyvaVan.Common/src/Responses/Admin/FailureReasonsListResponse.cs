/*
 * Response holding a list of failure reason strings, which stays null until it is assigned.
 */
using System.Collections.Generic;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class FailureReasonsListResponse : CustomResponse
    {
        public IList<string> FailureReasons { get; set; }
    }
}
