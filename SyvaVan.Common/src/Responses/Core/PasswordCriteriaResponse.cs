/*
 * Adds a PasswordCriteriaDTO property to CustomResponse; the reference stays null until set.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class PasswordCriteriaResponse : CustomResponse
    {
        public PasswordCriteriaDTO PasswordCriteria { get; set; }
    }
}
