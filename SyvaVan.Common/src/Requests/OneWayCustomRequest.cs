using Agatha.Common;
using System;

namespace SyvaVan.Common.Requests
{
    /// <summary>
    /// Fire-and-forget request carrying caller context, including a background process id
    /// CustomRequest lacks.
    /// </summary>
    public abstract class OneWayCustomRequest : OneWayRequest, IOneWayCustomRequestContext
    {
        /// <summary>
        /// Workstation, login, operator, theatre user, stock site and licence identify the caller's
        /// context.
        /// </summary>
        public string ContextWorkstationName { get; set; }
        public string ContextLoginUsername { get; set; }
        /// <summary>
        /// Password hash is carried as raw bytes on every one-way request.
        /// </summary>
        public byte[] ContextPasswordHash { get; set; }
        public string ContextOperatorUsername { get; set; }
        public string ContextTheatreUsername { get; set; }
        /// <summary>
        /// Nullable, so a call may carry no stock site at all.
        /// </summary>
        public Guid? ContextStockSiteId { get; set; }
        public string ContextLicenceId { get; set; }

        //BackgroundProcessId is set before doing substantise work. If it is empty then it is not our work which has been called. It
        //is possible that a background process has not been set due to a complicated procedure booking being able to time out before
        //calling back to the server and updating the background process id.
        public Guid? ContextBackgroundProcessId { get; set; }

        //This is a data property to enable certain calls to be processed without a background process id
        //generally there should always be a background process associated with a call which leads to DB
        //change, but certain calls we want to be able to re-present back, upon other failed calls
        public bool ContextProcessIdNotRequired { get; set; }
    }
}
