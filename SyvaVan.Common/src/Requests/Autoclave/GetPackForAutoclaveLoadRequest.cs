/*
 * CustomRequest bundling a ScanRequestDTO with two further inputs: a list of sterile method Guids
 * and a nullable program type Guid.
 */
namespace SyvaVan.Common.Requests.Autoclave
{
    using System;
    using System.Collections.Generic;
    using SyvaVan.Common.TransferObjects.Admin;

    public sealed class GetPackForAutoclaveLoadRequest : CustomRequest
    {
        #region Constructors

        public GetPackForAutoclaveLoadRequest()
        {
        }

        #endregion

        #region Properties

        public ScanRequestDTO ScanRequest { get; set; }

        /// <summary>
        /// Not initialized here, so it is null until assigned, which is a different state from an
        /// empty list.
        /// </summary>
        public List<Guid> AllowedSterileMethods { get; set; }

        /// <summary>
        /// Nullable, so an unset value is null and stays distinct from Guid.Empty.
        /// </summary>
        public Guid? SelectedProgramTypeId { get; set; }
        #endregion
    }
}
