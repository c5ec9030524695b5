/*
 * View model for the add-stop dialog, holding the transfer point choices, the selected point, the
 * stop position, and two minute values whose sum is TotalMins. The ETAinMins and DurationMins
 * setters raise PropertyChanged for TotalMins only when their value changes, so a bound total
 * refreshes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Modules.SettingsManagement.Interactivity
{
    public class AddTransportJobStopParams : INotifyPropertyChanged
    {
        public string StopPosition { get; set; }
        public IEnumerable<ForeignKeyItem> TransferPoints { get; set; }
        public ForeignKeyItem SelectedTransferPoint { get; set; }

        private int _etaInMins;
        public int ETAinMins
        {
            get
            {
                return this._etaInMins;
            }
            set
            {
                if (this._etaInMins != value)
                {
                    this._etaInMins = value;
                    // Only TotalMins is announced, not ETAinMins itself.
                    this.OnPropertyChanged("TotalMins");
                }
            }
        }

        private int _durationInMins;
        public int DurationMins
        {
            get
            {
                return this._durationInMins;
            }
            set
            {
                if (this._durationInMins != value)
                {
                    this._durationInMins = value;
                    // Only TotalMins is announced, not DurationMins itself.
                    this.OnPropertyChanged("TotalMins");
                }
            }
        }

        public int TotalMins
        {
            get
            {
                // Example: ETA 15 and duration 10 give 25.
                return this._etaInMins + this._durationInMins;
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
