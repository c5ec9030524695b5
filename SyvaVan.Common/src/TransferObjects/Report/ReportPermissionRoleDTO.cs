/*
 * One report row pairing a permission name and its minimum skill level with the roles that hold
 * it, kept both as text and as a list of foreign key items.
 */
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Report
{
    // ##############################################################
    //  Class: 	ReportPermissionRoleDTO
    //  Desc:	Permission to roles report transfer object.
    // ##############################################################
    public sealed class ReportPermissionRoleDTO : TransferObject
    {
        // ##############################################################
        //  Properties
        // ##############################################################

        #region "Properties"

        public string PermissionName
        {
            get;
            set;
        }
        public int MinimumSkillLevel
        {
            get;
            set;
        }
        public string Roles
        {
            get;
            set;
        }
        /// <summary>
        /// Assigned separately from Roles; the class does not join the list into the text.
        /// </summary>
        public List<ForeignKeyItem> RoleList
        {
            get;
            set;
        }

        #endregion "Properties"
    }
}
