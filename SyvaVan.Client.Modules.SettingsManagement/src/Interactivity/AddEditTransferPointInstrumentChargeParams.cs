/*
 * View model for the add/edit transfer point instrument charge form, carrying lookup lists, the
 * selected types, quantity and charges, the existing active records used for duplicate checks, and
 * the add or edit state. It raises PropertyChanged for dependent values so bindings refresh:
 * changing PackItemTypeId re-evaluates EnableInstrument and, when the new type is not the
 * instrumentation type, clears the selected instrument type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.SettingsManagement.Interactivity
{
    public class AddEditTransferPointInstrumentChargeParams : INotifyPropertyChanged
    {
        private Guid _packItemTypeId = Guid.Empty;
        public string Header { get; set; }
        public IList<LookupHeaderDTO> PackItemTypes { get; set; }
        public IList<LookupHeaderDTO> InstrumentPackItemTypes { get; set; }
        /// <summary>
        /// Set this before PackItemTypeId, since that setter compares against it to decide whether
        /// to keep the instrument type.
        /// </summary>
        public Guid PackItemInstumentationTypeId { get; set; }
        public Guid PackItemTypeId 
        {
            get
            {
                return this._packItemTypeId;
            }
            set
            {
                if(this._packItemTypeId != value)
                {
                    this._packItemTypeId = value;
                    this.OnPropertyChanged("EnableInstrument");
                    if (this._packItemTypeId != PackItemInstumentationTypeId)
                    {                        
                        // Example: switching from the instrumentation type to any other type sets
                        // this to null, so no instrument choice remains on a non-instrument type.
                        this.InstrumentPackItemTypeId = null;
                        this.OnPropertyChanged("InstrumentPackItemTypeId");                                                
                    }
                }                
            }
        }
        /// <summary>
        /// This auto-property raises no notification itself; only the PackItemTypeId setter
        /// announces changes to it.
        /// </summary>
        public Guid? InstrumentPackItemTypeId { get; set; }
        public int QuantityFrom { get; set; }
        public float BaseCharge { get; set; }
        public float InstrumentCharge { get; set; }
        public float ComponentChange { get; set; }
        public bool IsAdd { get; set; }
        public Guid? SelectedRecordId { get; set; }

        public bool EnableInstrument
        {
            get
            {
                // True only when adding with the instrumentation type selected; in edit mode it is
                // always false.
                return this.IsAdd && this.PackItemTypeId == this.PackItemInstumentationTypeId;
            }
        }

        public IList<TransferPointInstrumentChargeDTO> ExistingActiveRecords { get; set; }

        public string ButtonLabel
        {
            get
            {
                return this.IsAdd ? "Add" : "Update";
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
