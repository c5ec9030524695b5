/*
 * Carries a machine's status from an external request: its third-party id, status text, chamber
 * and engineering-mode flags, current cycle, release flag and adjusted cycle number, and the raw
 * request and response. Multi-chamber machines list their per-chamber cycles in ChamberCycles.
 */
using System;
using System.Collections.Generic;
using Agatha.Common;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.External
{

	public class IprMachineStatusDTO : TransferObject
	{
		#region [+Constructors]

		/// <summary>
		/// Only ChamberCycles starts as an empty list. ChamberStatusList stays null until it is
		/// set.
		/// </summary>
		public IprMachineStatusDTO()
		{
			ChamberCycles = new List<MachineCycleStatusHeaderDTO>();
		}


		#endregion 

		#region [+Properties: Misc]

		public string ThirdPartyId { get; set; }

		public string Status { get; set; }

		public bool IsMultiChamber { get; set; }

		public int ChamberCount { get; set; }

		public bool IsInEngineeringMode { get; set; }

		public Guid? CycleId { get; set; }

		/// <summary>
		/// Parsed on every read, ignoring case. A null or unrecognised Status throws instead of
		/// returning a default.
		/// </summary>
		public IprMachineStatusEnum StatusEnum
		{
			get { return (IprMachineStatusEnum) Enum.Parse(typeof(IprMachineStatusEnum), this.Status, true); }
		}

        public String RequestFailureMessage { get; set; }

        public bool IsReleaseRequired { get; set; }

        public Int32? AdjustedCycleNumber { get; set; }

		#endregion

        #region [+Properties: MultiChamber]

        public List<MachineCycleStatusHeaderDTO> ChamberCycles { get; set; }
        #endregion

        #region [+Properties: Raw]

        public DateTime RequestTime { get; set; }
		public DateTime? ResponseTime { get; set; }
        public string RawResponse { get; set; }
        public string Error { get; set; }
        public List<IprCycleChamberStatusDTO> ChamberStatusList { get; set; }

        #endregion
    }
}
