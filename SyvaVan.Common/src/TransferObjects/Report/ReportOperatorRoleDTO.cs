/*
 * One report row pairing an operator name with its roles, held both as a single text field and as
 * a list of foreign key items.
 */
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Report
{
    // ##############################################################
    //  Class: 	ReportOperatorRoleDTO
    //  Desc:	Operator to roles report transfer object.
    // ##############################################################
    public sealed class ReportOperatorRoleDTO : TransferObject
    {
        // ##############################################################
        //  Properties
        // ##############################################################

        #region "Properties"

        public string OperatorName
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
        /// Set separately from Roles; nothing here builds the text from the list or keeps the two
        /// in step.
        /// </summary>
        public List<ForeignKeyItem> RoleList
        {
            get;
            set;
        }

        #endregion "Properties"
    }
}
