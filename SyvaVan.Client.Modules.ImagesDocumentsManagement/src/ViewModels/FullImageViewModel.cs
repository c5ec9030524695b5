/*
 * Backs a full-size image screen. On navigation it takes the image from the region's context, the
 * note from the "Notes" navigation value, and a design-info flag from a system setting. The close
 * command navigates back, and deactivation clears the image.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using System.Windows.Input;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
    /// <summary>
    /// With KeepAlive false, Prism removes the view from the region once it is deactivated, so each
    /// navigation here gets a new instance.
    /// </summary>
    [Export(typeof(IFullImageViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class FullImageViewModel : NavigationAwareViewModel, IFullImageViewModel
    {
        private DelegateCommand _closeCommand;
        private ImageSource _largeImage;
        private string _imageNote;
        private Boolean _showDesignInfo;
        [ImportingConstructor]
        public FullImageViewModel()
        {
            _closeCommand = new DelegateCommand(Close);
        }

        public ImageSource LargeImage
        {
            get { return _largeImage; }
            set
            {
                if (_largeImage != value)
                {
                    _largeImage = value;
                    RaisePropertyChanged(() => LargeImage);
                }
            }
        }

        public string ImageNote
        {
            get { return _imageNote; }
            set
            {
                if (_imageNote != value)
                {
                    _imageNote = value;
                    RaisePropertyChanged(() => ImageNote);
                    // ShowNote is computed from ImageNote and has no change event of its own, so
                    // it must be raised here or bound visibility stays stale.
                    RaisePropertyChanged(() => ShowNote);
                }
            }
        }


        /// <summary>
        /// Null and "" both give false.
        /// </summary>
        public bool ShowNote { get { return !String.IsNullOrEmpty(ImageNote); } }

        private void Close()
        {
            GoBack();
        }
        
        public bool ShowDesignInfo
        {
            get { return _showDesignInfo; }

            set
            {
                if (_showDesignInfo != value)
                {
                    _showDesignInfo = value;
                    RaisePropertyChanged(() => ShowDesignInfo);
                }
            }
        }
        public ICommand CloseCommand { get { return _closeCommand; } }

        public override void OnNavigatedToView(
            NavigationContext navigationContext, Action callback)
        {
            // The "as" cast gives null when the region context is not an ImageSource, so no image
            // is shown rather than an exception thrown.
            LargeImage = navigationContext.NavigationService.Region.Context as
                ImageSource;
            ImageNote = GetValueFromContext("Notes");

            // Only a setting value of exactly 68 turns the flag on. Every other value sets it
            // false explicitly.
            if (SettingService.GetSystemSetting<int>(SystemSettingEnum.ImageViewing) == 68)
            {
                ShowDesignInfo = true;
            }
            else
            {
                ShowDesignInfo = false;
            }
           
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnViewDeactivated()
        {
            // Drops the image reference so this view model no longer holds the image after the
            // view leaves.
            LargeImage = null;
            base.OnViewDeactivated();
        }
    }
}
