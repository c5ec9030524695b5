/*
 * Holds one read-only report entry that pairs a washer process name with the tracked status it
 * includes. Each entry gets its own identifier when it is built, and no member can change its
 * values afterwards.
 */
using System;

using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    #region POCO

    /// <summary>
    /// Washer process entry used for report data.
    /// </summary>
    public sealed class WasherProcessReport
    {
        #region Fields

        private Guid _id;
        private string _washerProcess;
        private TrackedEntityStatusEnum _washerStatusIncluded;

        #endregion

        #region Constructors

        public WasherProcessReport(string washerProcess, TrackedEntityStatusEnum washerStatusIncluded)
        {
            // A fresh Guid for each instance means two entries built from the same process and
            // status still have distinct Ids.
            _id = Guid.NewGuid();
            _washerProcess = washerProcess;
            _washerStatusIncluded = washerStatusIncluded;
        }

        #endregion

        #region Properties

        public Guid Id
        {
            get { return _id; }
        }

        public string WasherProcess
        {
            get { return _washerProcess; }
        }

        public TrackedEntityStatusEnum WasherStatusIncluded
        {
            get { return _washerStatusIncluded; }
        }

        #endregion
    }

    #endregion
}
