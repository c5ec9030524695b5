using System;
using System.Collections.Generic;
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information for saving a Theatre Workstation
    /// </summary>
    public sealed class SaveTheatreWorkstationRequest : CustomRequest
    {
        #region Properties
        /// <summary>
        /// Gets or sets the identifier of the theatre group the workstations belong to
        /// </summary>
        public Guid TheatreGroupId { get; set; }

        /// <summary>
        /// Gets or sets the theatre workstations to save
        /// </summary>
        public IList<TheatreWorkstationDTO> Workstations { get; set; }
        #endregion
    }
}
