#region

using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

#endregion

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
    /// <summary>
    /// ViewModel used to display the video management advanced filter view
    /// </summary>
    [Export(typeof (IPackVideoManagementFilterViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class PackVideoManagementFilterViewModel
        : EditFilterSearchViewModel<PackVideoFilterDTO>, IPackVideoManagementFilterViewModel
    {
        /// <summary>
        /// MEF creates this filter view model through the parameterless importing constructor.
        /// </summary>
        [ImportingConstructor]
        public PackVideoManagementFilterViewModel()
        {
            
        }

        /// <summary>
        ///   Gets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            get { return "Pack Video Filter"; }
        }

        /// <summary>
        ///   Gets or sets the pack description.
        /// </summary>
        /// <value>The pack description.</value>
        public string Description
        {
            get
            {
                return Filter.PackDescription;
            }
            set
            {
                if (Filter.PackDescription != value)
                {
                    Filter.PackDescription = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        /// <summary>
        ///   Gets or sets the video title.
        /// </summary>
        /// <value>The video title.</value>
        public string VideoTitle
        {
            get { return Filter.Title; }
            set
            {
                if (Filter.Title != value)
                {
                    Filter.Title = value;
                    RaisePropertyChanged(() => VideoTitle);
                }
            }
        }

        /// <summary>
        ///   Gets or sets the user code.
        /// </summary>
        /// <value>The user code.</value>
        public string UserCode
        {
            get { return Filter.PackUserCode; }
            set
            {
                if (Filter.PackUserCode != value)
                {
                    Filter.PackUserCode = value;
                    RaisePropertyChanged(() => UserCode);
                }
            }
        }

        /// <summary>
        ///   Gets or sets the unique code.
        /// </summary>
        /// <value>The unique code.</value>
        public string UniqueCode
        {
            get { return Filter.PackUniqueCode; }
            set
            {
                if (Filter.PackUniqueCode != value)
                {
                    Filter.PackUniqueCode = value;
                    RaisePropertyChanged(() => UniqueCode);
                }
            }
        }

       
        /// <summary>
        /// Passes the base default filter on unchanged; the wrapper adds no defaults of its own.
        /// </summary>
        protected override void CreateDefaultFilter(Action<PackVideoFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {
                callback.Invoke(filter);
            });
        }
    }
}
