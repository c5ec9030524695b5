/*
 * Carries one machine cycle's status from an external request: cycle number, times, result and
 * status text, chamber details, failure messages, request outcome, and the raw request and
 * response. StatusEnum and ResultEnum parse the text again each time they are read.
 */
using System;
using System.Collections.Generic;
using Agatha.Common;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.External
{
	public class IprMachineCycleStatusDTO : TransferObject
	{
		/// <summary>
		/// Both lists start empty, so readers can enumerate them without null checks.
		/// </summary>
		public IprMachineCycleStatusDTO()
		{
			FailureMessages = new List<string>();
			Chambers = new List<IprCycleChamberStatusDTO>();
		}

		#region [+Properties: Misc]

		public long CycleNo { get; set; }
		public DateTimeOffset StartTime { get; set; }
		public DateTimeOffset? EndTime { get; set; }
		public string Result { get; set; }
		public string Status { get; set; }
		public string ReleaseAction { get; set; }

		public IList<string> FailureMessages { get; set; }
		public IList<IprCycleChamberStatusDTO> Chambers { get; set; }

		public bool IsSuccessfulExternalRequest { get; set; }
		public string RequestFailureMessage { get; set; }

		/// <summary>
		/// Parsing ignores case. A null Status throws ArgumentNullException, and text that matches
		/// no enum name or number throws ArgumentException.
		/// </summary>
		public IprMachineStatusEnum StatusEnum
		{
			get { return (IprMachineStatusEnum) Enum.Parse(typeof(IprMachineStatusEnum), this.Status, true); }
		}

		/// <summary>
		/// Follows the same rules as StatusEnum, applied to Result.
		/// </summary>
		public IprMachineResultEnum ResultEnum
		{
			get { return (IprMachineResultEnum)Enum.Parse(typeof(IprMachineResultEnum), this.Result, true); }
		}

		#endregion

		#region [+Properties: Raw]

		public DateTime RequestTime { get; set; }
		public DateTime? ResponseTime { get; set; }
		public string RawResponse { get; set; }
		public string Error { get; set; }

		#endregion
	}
}
