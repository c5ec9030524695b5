/*
 * Custom request carrying one email address string to be checked.
 */
using System;
namespace SyvaVan.Common.Requests.Core
{
    public sealed class ValidateEmailWhitelistRequest : CustomRequest
    {
        public String Email { get; set; }
    }
}
