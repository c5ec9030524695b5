/*
 * Holds one autoclave process name together with the tracked-entity status it is reported under.
 * Both values are set once in the constructor and exposed only through read-only properties, and
 * each instance also gets its own identifier.
 */
using System;

using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    public sealed class AutoclaveProcessReport
    {
        //----------------------
        #region Fields
        //----------------------

        private Guid _id;

        private string _autoclaveProcess;
        private TrackedEntityStatusEnum _autoclaveStatusIncluded;

        //----------------------
        #endregion
        #region Constructors
        //----------------------

        public AutoclaveProcessReport(string autoclaveProcess, TrackedEntityStatusEnum autoclaveStatusIncluded)
        {
            // A new Guid is made for each construction, so two reports built from the same process
            // and status still have different Ids.
            _id = Guid.NewGuid();

            // Stored as given, with no null check on the process name.
            _autoclaveProcess = autoclaveProcess;
            _autoclaveStatusIncluded = autoclaveStatusIncluded;
        }

        //----------------------
        #endregion
        #region Properties
        //----------------------

        public Guid Id
        {
            get { return _id; }
        }

        public string AutoclaveProcess
        {
            get { return _autoclaveProcess; }
        }

        public TrackedEntityStatusEnum AutoclaveStatusIncluded
        {
            get { return _autoclaveStatusIncluded; }
        }
        //----------------------
        #endregion
        #region Methods
        //----------------------

        #endregion
    }
}
