/*
 * Wraps a booking procedure extra transfer object for data binding, exposing its fields as
 * read-only properties and writing selection changes straight back to that object. The constructor
 * builds a tree of wrappers recursively from the object's child extras, and each child is told
 * whether its direct parent's object was selected at construction time. Selection and
 * parent-selection setters raise change notifications only when the value actually changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.Bookings.Models
{
    public sealed class ProcedureExtraDataModel : NotificationObject
    {

        #region Members

        private BookingProcedureExtraDTO _model;
        private Guid _displayId;
        private IList<ProcedureExtraDataModel> _childProcedureExtras;
        private bool _isParentSelected;
        #endregion

        #region Constructors

        public ProcedureExtraDataModel(BookingProcedureExtraDTO model, bool isParent)
        {
            // A fresh Guid per instance, so two wrappers built over the same transfer object still
            // have different display ids.
            _displayId = Guid.NewGuid();
            _model = model;
            // A wrapper counts as parent-selected if the caller says so or if its own object is
            // selected; for example a top-level extra built with false whose object is selected
            // starts with true.
            _isParentSelected = isParent || model.IsSelected;
            _childProcedureExtras = new List<ProcedureExtraDataModel>();
            if (model.ChildrenProcedureExtras != null)
            {
                foreach (var childPe in model.ChildrenProcedureExtras)
                {
                    // Children receive this object's IsSelected, not this wrapper's parent flag,
                    // so under a selected grandparent and an unselected parent the grandchildren
                    // start with false unless they are selected themselves.
                    _childProcedureExtras.Add(new ProcedureExtraDataModel(childPe, model.IsSelected));
                }
            }
        }

        #endregion

        #region Public Properties

        public BookingProcedureExtraDTO Model
        {
            get
            {
                return _model;
            }
        }

        public Guid DisplayId
        {
            get { return _displayId; }
        }

        public Guid ProcedureExtraId
        {
            get { return _model.ProcedureExtra.Id; }
        }

        public string Description
        {
            get { return _model.ProcedureExtra.Description; }
        }

        public string SupplierName
        {
            get { return _model.ProcedureExtra.BookingSupplierName; }
        }

        public Guid? SupplierId
        {
            get { return _model.ProcedureExtra.BookingSupplierId; }
        }

        public bool HasChildExtras
        {
            get 
            {
                return _childProcedureExtras.Any(); 
            }
        }

        public IList<ProcedureExtraDataModel> ChildProcedureExtras
        {
            get
            {
                return _childProcedureExtras;
            }
        }

        public bool IsSelected
        {
            get
            {
                return _model.IsSelected;
            }
            set
            {
                // Skips both the write and the notification when the value is unchanged.
                if (_model.IsSelected != value)
                {
                    _model.IsSelected = value;
                    RaisePropertyChanged(() => IsSelected);
                }
            }
        }

        public bool IsParentSelected
        {
            get { return _isParentSelected; }
            // Only this wrapper's flag changes here; the children's IsParentSelected values are
            // left as they were.
            set
            {
                if (_isParentSelected != value)
                {
                    _isParentSelected = value;
                    RaisePropertyChanged(() => IsParentSelected);
                }
            }
        }

        public IList<ProcedureExtraPreferredPackDTO> PreferredPacks
        {
            get
            {
                return _model.ProcedureExtra.PreferredPacks;
            }
        }
        #endregion

        /// <summary>
        /// Equality compares display ids, which are generated per instance, so it holds only for
        /// the same wrapper instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            var pe = obj as ProcedureExtraDataModel;
            if (pe != null)
            {
                return this.DisplayId.Equals(pe.DisplayId);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return _model.ProcedureExtra.Id.GetHashCode();
        }
    }
}
