/*
 * Holds the hospital search filter that the filter popup edits. Each property reads and writes one
 * field of the HospitalFilterDTO held by the EditFilterSearchViewModel base. Each setter raises
 * change notification only when the value differs. CreateDefaultFilter clears the text fields
 * through these setters, hands the filter on to the caller, and stores a Clone of Filter in
 * OriginalFilter.
 */
using System;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Admin;


namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof(IHospitalFilterViewModel))]
    public class HospitalFilterViewModel : EditFilterSearchViewModel<HospitalFilterDTO>, IHospitalFilterViewModel
    {
        #region Constructor

        [ImportingConstructor]
        public HospitalFilterViewModel()
        {
        }

        #endregion

        /// <summary>
        /// The filter popup always shows this fixed title.
        /// </summary>
        public string Title
        {
            get
            {
                return "Hospital Filter";
            }
        }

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
        public string ReferenceNumber
        {
            get { return Filter.ReferenceNumber; }
            set
            {
                if (Filter.ReferenceNumber != value)
                {
                    Filter.ReferenceNumber = value;
                    RaisePropertyChanged(() => ReferenceNumber);
                }
            }
        }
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


        public string ShortName
        {
            get { return Filter.ShortName; }
            set
            {
                if (Filter.ShortName != value)
                {
                    Filter.ShortName = value;
                    RaisePropertyChanged(() => ShortName);
                }
            }
        }

        #region Methods

        /// <summary>
        /// The reset runs inside the callback that the base receives. The clone below runs after
        /// the base call returns. It holds the cleared values only if the base invokes the callback
        /// before returning.
        /// </summary>
        protected override void CreateDefaultFilter(Action<HospitalFilterDTO> callback)
        {            
            //Call the base method
            base.CreateDefaultFilter((filter) =>
            {
                // The fields are reset through the setters, not the DTO directly, so each bound
                // control is notified of its change.
                IsActive = false;
                Name = string.Empty;
                ReferenceNumber = string.Empty;
                ShortName = string.Empty;
                // The setters write into Filter. The caller then gets the filter object that the
                // base passed to this lambda.
                callback(filter);
            });

            // OriginalFilter keeps a Clone of Filter as it stands at this point.
            OriginalFilter = (HospitalFilterDTO)Filter.Clone();
        }

        #endregion
    }
}
