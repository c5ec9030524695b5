/*
 * Holds the operator-to-roles report criteria as two lists of identifiers, one for operators and
 * one for roles, with no other state.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Report
{
    // ##############################################################
    //  Class: 	ReportOperatorRoleFilterDTO
    // ##############################################################
    public sealed class ReportOperatorRoleFilterDTO : ReportFilterTransferObject
    {
         // ##############################################################
        //  Properties
        // ##############################################################

        #region "Properties"

        public List<Guid> OperatorIds
        {
            get;
            set;
        }
        /// <summary>
        /// Like OperatorIds, null until assigned; the class creates no default lists.
        /// </summary>
        public List<Guid> RoleIds
        {
            get;
            set;
        }
        #endregion "Properties"
    }
}
