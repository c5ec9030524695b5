using System;
using System.Linq;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// Multi Site Warning TO for CCL - used to lookup multi site warning messages.
    /// </summary>
    public class MultiSiteWarningDTO {
        /// <summary>
        /// Which table did this error occur on, or what type of error did this occur.
        /// </summary>
        /// <seealso cref="EnumeratedValueEnum"/>
        public EnumeratedValueEnum ErrorType {
            // Tells which kind of record raised the warning. Read it with whichever of the
            // nullable ids below is set.
            get;
            set;
        }

        /// <summary>
        /// Who changed the record which caused the error to be raised.
        /// </summary>
        /// <seealso cref="Guid"/>
        public Guid ChangedById {
            // Id of the operator whose change raised the warning.
            get;
            set;
        }

        /// <summary>
        /// The version time of when the record that caused the error was changed.
        /// </summary>
        /// <seealso cref="Guid"/>
        public Guid ChangedAt {
            // Typed as Guid, so a DateTime cannot be assigned here.
            get;
            set;
        }

        /// <summary>
        /// Site Id (CCLSite table)
        /// </summary>
        public Guid? SiteId {
            // All the ids from here down are nullable and stay null unless set. A warning can
            // carry any mix of them.
            get;
            set;
        }

        /// <summary>
        /// Pack Id (CCLPack table)
        /// </summary>
        public Guid? PackId {
            get;
            set;
        }

        /// <summary>
        /// Pack Stock Id (CCLPackStock table)
        /// </summary>
        public Guid? PackStockId {
            get;
            set;
        }

        /// <summary>
        /// Operator Id (CCLOperator table)
        /// </summary>
        public Guid? OperatorId {
            get;
            set;
        }
        /// <summary>
        /// Transfer Point Id (CCLTransferPoint)
        /// </summary>
        public Guid? TransferPointId {
            get;
            set;
        }

        /// <summary>
        /// Common Lookup Id (CCLLookup)
        /// </summary>
        public Guid? LookupId {
            get;
            set;
        }

        /// <summary>
        /// Trolley Id (CCLTrolley)
        /// </summary>
        public Guid? TrolleyId {
            get;
            set;
        }
    }
}
