/*
 * One process point of an SLA report row: an optional date and a process area, whose display name
 * is chosen by a switch over the process enum.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    // ##############################################################
    //  Class:	ReportSLAProcessPointDTO
    //  Desc:   SLA report process points transfer object.
    // ##############################################################
    public sealed class ReportSLAProcessPointDTO : TransferObject
    {
        // ##############################################################
        //  Properties
        // ##############################################################

        #region "Properties"

        public DateTime? ProcessDate
        {
            get;
            set;
        }
        public PackProcessAreaEnum Process
        {
            get;
            set;
        }
        /// <summary>
        /// Listed values map to fixed English labels; any other value falls back to
        /// Process.ToString().
        /// </summary>
        public string ProcessName
        {
            get
            {
                switch (this.Process)
                {
                    case PackProcessAreaEnum.Return:
                        return "Return";

                    case PackProcessAreaEnum.WasherLoad:
                        return "Washer Load";

                    case PackProcessAreaEnum.Packed:
                        // Shown as IAP Packed, not just Packed.
                        return "IAP Packed";

                    case PackProcessAreaEnum.AutoclaveLoad:
                        return "Autoclave Load";

                    case PackProcessAreaEnum.Despatch:
                        // Shown with the past-tense label Despatched rather than the enum name.
                        return "Despatched";

                    // Transport members are labelled Mobile in display text, as are the two SSD
                    // cases below.
                    case PackProcessAreaEnum.TransportRouteStart:
                        return "Mobile Route Start";

                    case PackProcessAreaEnum.TransportRouteDropOff:
                        return "Mobile Route Drop Off";

                    case PackProcessAreaEnum.TransferReceive:
                        return "Transfer Receive";

                    case PackProcessAreaEnum.TransferReturn:
                        return "Transfer Return";

                    case PackProcessAreaEnum.TransportReturnToSSD:
                        return "Mobile Return To SSD";

                    case PackProcessAreaEnum.TransportDeliveredToSSD:
                        return "Mobile Delivered To SSD";

                    // None is shown as None Identified instead of an empty label.
                    case PackProcessAreaEnum.None:
                        return "None Identified";
                }
                // Reached only for a value without a case above, since each case returns.
                return this.Process.ToString();
            }
        }
        #endregion "Properties"
    }
}
