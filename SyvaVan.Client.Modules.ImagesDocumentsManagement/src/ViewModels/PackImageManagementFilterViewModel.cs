/*
 * Backs the pack image filter popup, mapping four text fields onto the inherited
 * PackImageFilterDTO. The description, image name, user code and unique code each read and write
 * one Filter property. Each setter raises a change notice only when the value actually changes.
 * Building the default filter and initialising view data are left to the base class.
 */
namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
    using System;
    using System.ComponentModel.Composition;
    using Microsoft.Practices.Prism.Regions;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Inventory;

    [Export(typeof(IPackImageManagementFilterViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class PackImageManagementFilterViewModel : EditFilterSearchViewModel<PackImageFilterDTO>, IPackImageManagementFilterViewModel
    {
        [ImportingConstructor]
        public PackImageManagementFilterViewModel()
            : base()
        {
        }

        /// <summary>
        /// Gets the title for the view
        /// </summary>
        public string Title
        {
            get { return "Pack Image Filter"; }
        }

        public string Description
        {
            get
            {
                return Filter.PackDescription;
            }
            set
            {
                // The equality check prevents repeated change notices when the view writes back
                // the same value.
                if (Filter.PackDescription != value)
                {
                    Filter.PackDescription = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        public string ImageName
        {
            get
            {
                return Filter.ImageName;
            }
            set
            {
                if (Filter.ImageName != value)
                {
                    Filter.ImageName = value;
                    RaisePropertyChanged(() => ImageName);
                }
            }
        }

        public string UserCode
        {
            get
            {
                return Filter.PackUserCode;
            }
            set
            {
                if (Filter.PackUserCode != value)
                {
                    Filter.PackUserCode = value;
                    RaisePropertyChanged(() => UserCode);
                }
            }
        }

        public string UniqueCode
        {
            get
            {
                return Filter.PackUniqueCode;
            }
            set
            {
                if (Filter.PackUniqueCode != value)
                {
                    Filter.PackUniqueCode = value;
                    RaisePropertyChanged(() => UniqueCode);
                }
            }
        }

        protected override void InitViewData()
        {
            base.InitViewData();
        }

        protected override void CreateDefaultFilter(Action<PackImageFilterDTO> callback)
        {
            // Wraps the caller's callback so the filter created by the base class is passed
            // through unchanged.
            base.CreateDefaultFilter(delegate(PackImageFilterDTO filter)
            {
                callback.Invoke(filter);
            });
        }
    }
}
