/*
 * Reports one permission check on CustomResponse: the operator's identity (Guid, username, full
 * name, long skill level), the PermissionEnum checked and an IsAuthorised flag, false unless set.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class CheckOperatorPermissionResponse : CustomResponse
    {
        // Operator Details properties
        public Guid OperatorId { get; set; }
        public string Username { get; set; }
        public string FullName { get; set; }
        public long SkillLevel { get; set; }

        // Permission Details properties
        public PermissionEnum ReferenceCode { get; set; }
        public bool IsAuthorised { get; set; }
    }
}
