/*
 * Exposes four fields of the inherited WasherFilterDTO for binding: IncludeInactive, IsTunnel,
 * OutOfService and Name. There is no local state. Each setter writes directly into Filter and
 * raises a change notification only when the new value differs, so anything holding the same
 * Filter object sees the change at once. The title is a fixed caption.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof (IWasherFilterViewModel))]
    public class WasherFilterViewModel : EditFilterSearchViewModel<WasherFilterDTO>, IWasherFilterViewModel
    {
        public bool IncludeInactive
        {
            get { return Filter.IncludeInactive; }
            set
            {
                if (Filter.IncludeInactive != value)
                {
                    Filter.IncludeInactive = value;
                    RaisePropertyChanged(() => IncludeInactive);
                }
            }
        }
        /// <summary>
        /// A plain pass-through flag; this class adds no rule tying it to the other filter fields.
        /// </summary>
        public bool IsTunnel
        {
            get { return Filter.IsTunnel; }
            set
            {
                if (Filter.IsTunnel != value)
                {
                    Filter.IsTunnel = value;
                    RaisePropertyChanged(() => IsTunnel);
                }
            }
        }        
        
        /// <summary>
        /// Like IsTunnel, this is copied straight into Filter with no side effects on other fields.
        /// </summary>
        public bool OutOfService
        {
            get { return Filter.OutOfService; }
            set
            {
                if (Filter.OutOfService != value)
                {
                    Filter.OutOfService = value;
                    RaisePropertyChanged(() => OutOfService);
                }
            }
        }        
        
        /// <summary>
        /// As with the other setters, null and "" are distinct values here, so clearing a name to
        /// either form still updates Filter and raises a notification.
        /// </summary>
        public string Name
        {
            get { return Filter.Name; }
            set
            {
                if (Filter.Name != value)
                {
                    Filter.Name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }

        public string Title
        {
            get { return "Washer Filter"; }
        }
    }
}
