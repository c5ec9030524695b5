/*
 * Pairs a set of required permissions with a callback that receives a boolean outcome.
 */
namespace SyvaVan.Client.Infrastructure.Services
{
    using System;
    using SyvaVan.Common.Enums;
    public sealed class OperatorRequirements
    {
        public PermissionEnum[] PermissionsRequired{ get; set; }
        public Action<bool> Callback { get; set; }
    }
}
