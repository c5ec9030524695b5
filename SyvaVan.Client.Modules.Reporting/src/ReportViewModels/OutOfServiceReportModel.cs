/*
 * Holds the id, name, type, active flag and type description of a tracked entity, all fixed when
 * constructed, and exposes the first four as read-only properties. The type description is used
 * only by the conversion to a ForeignKeyItem, where it labels the entry.
 */
using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    public sealed class OutOfServiceReportModel
    {
        private Guid _id;
        private string _name;
        private TrackedEntityTypeEnum _type;
        private bool _isActive;
        private string _typeDesc;

        public OutOfServiceReportModel(
            TrackedEntityTypeEnum type, 
            Guid id,
            string name,
            bool isActive,
            string typeDesc)
        {
            _id = id;
            _name = name;
            _type = type;
            _isActive = isActive;
            _typeDesc = typeDesc;
        }

        public Guid Id { get { return _id; } }
        public string Name { get { return _name; } }
        public TrackedEntityTypeEnum Type { get { return _type; } }
        public bool IsActive { get { return _isActive; } }

        /// <summary>
        /// Builds the description by appending the type description in parentheses, so the name
        /// "Van 3" with type description "Vehicle" gives "Van 3 (Vehicle)".
        /// </summary>
        public ForeignKeyItem ToForeignKeyItem()
        {
            return new ForeignKeyItem
            {
                Id = _id,
                IsActive = _isActive,
                Description = this._name + " (" + _typeDesc + ")"
            };            
        }
    }
}
