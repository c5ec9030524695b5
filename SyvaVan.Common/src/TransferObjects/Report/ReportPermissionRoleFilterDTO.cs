/*
 * Holds the permission-to-roles report criteria as two identifier lists, one of permissions and
 * one of roles.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Report
{
    // ##############################################################
    //  Class: 	ReportPermissionRoleFilterDTO
    // ##############################################################
    public sealed class ReportPermissionRoleFilterDTO : ReportFilterTransferObject
    {
         // ##############################################################
        //  Properties
        // ##############################################################

        #region "Properties"

        public List<Guid> PermissionIds
        {
            get;
            set;
        }
        /// <summary>
        /// Both lists stay null until assigned, as the class creates none.
        /// </summary>
        public List<Guid> RoleIds
        {
            get;
            set;
        }

        #endregion "Properties"
    }
}
