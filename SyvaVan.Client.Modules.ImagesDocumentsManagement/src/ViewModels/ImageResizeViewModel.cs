/*
 * Lets the user preview a scaled-down copy of an image received through the region context and
 * decide whether to keep it. On navigation the original bytes are decoded and a starting
 * percentage is derived from the configured target size. ApplyResize then produces the resized
 * bytes, the bitmap and the size label, and the apply command reruns it with the current
 * ResizePercentage. The toggle command swaps the displayed image between the two copies. Either
 * keep command navigates back and then publishes ImageResizedEvent, carrying the resized bytes or
 * null.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Linq.Expressions;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Common.Requests;
using System.IO;
using Microsoft.Win32;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Common.Requests.Report;
using System.Text;
using SyvaVan.Common.Enums;
using SyvaVan.Client.Infrastructure.Util;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
    /// <summary>
    /// KeepAlive = false lets Prism remove the view from its region once it is deactivated.
    /// </summary>
    [Export(typeof(IImageResizeViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ImageResizeViewModel : NavigationAwareViewModel, IImageResizeViewModel
    {
        readonly DelegateCommand _keepOriginalCommand;
        readonly DelegateCommand _keepResizedCommand;
        readonly DelegateCommand _toggleImageCommand;
        readonly DelegateCommand _applyResizeCommand;
        
        private ImageSource _largeImage;
        /// <summary>
        /// Holds the output of the most recent ApplyResize. KeepResizedImage publishes this, so it
        /// matches the percentage last applied, which may differ from ResizePercentage if that
        /// changed since.
        /// </summary>
        private byte[] _resizeImageBytes;
        private byte[] _originalImageBytes;

        private ImageSource _originalImage;
        private ImageSource _resizedImage;

        /// <summary>
        /// Size of the original in decimal megabytes (bytes / 1,000,000), cached for the size
        /// label.
        /// </summary>
        private float _originalFileLengthMB;

        private int _resizePercentage;
        private int _maxResize;
        private int _minResize;
        /// <summary>
        /// Target size in bytes. The setting is read in kilobytes and multiplied by 1000, so a
        /// setting of 500 becomes 500000.
        /// </summary>
        private int _targetImageSize;
        private string _toggleButtonText;
        private bool _isDisplayingOriginal;
        private string _resizeInfo;
        private string _title;

        [ImportingConstructor]
        public ImageResizeViewModel(ISettingsService settingService)
        {
            _keepOriginalCommand = new DelegateCommand(KeepOriginalImage);
            _keepResizedCommand = new DelegateCommand(KeepResizedImage);

            _toggleImageCommand = new DelegateCommand(ToggleImage);
            _applyResizeCommand = new DelegateCommand(ApplyResize);
            // The setting is read once here, so later changes to it do not affect this instance.
            _targetImageSize = settingService.GetSystemSettingInteger(SystemSettingEnum.TargetImageSizeInKB) * 1000;
        }

        public ICommand KeepOriginalCommand 
        {
            get { return _keepOriginalCommand; }
        }

        public ICommand KeepResizedCommand
        {
            get { return _keepResizedCommand; }
        }

        public ICommand ToggleImageCommand
        {
            get { return _toggleImageCommand; }
        }

        public ICommand ApplyResizeCommand
        {
            get { return _applyResizeCommand; }
        }

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    RaisePropertyChanged(() => Title);
                }
            }
        }

        public ImageSource LargeImage
        {
            get
            {
                return _largeImage;
            }
            set
            {
                if (_largeImage != value)
                {
                    _largeImage = value;
                    RaisePropertyChanged(() => LargeImage);
                }
            }
        }

        public string ToggleButtonText
        {
            get
            {
                return _toggleButtonText;
            }
            set
            {
                if (_toggleButtonText != value)
                {
                    _toggleButtonText = value;
                    RaisePropertyChanged(() => ToggleButtonText);
                }
            }
        }

        public string ResizeInfo
        {
            get
            {
                return _resizeInfo;
            }
            set
            {
                if (_resizeInfo != value)
                {
                    _resizeInfo = value;
                    RaisePropertyChanged(() => ResizeInfo);
                }
            }
        }

        /// <summary>
        /// Percentage passed to ImageDocumentHelper.ResizeImage. Changing it alone does not resize;
        /// ApplyResizeCommand must run.
        /// </summary>
        public int ResizePercentage
        {
            get
            {
                return _resizePercentage;
            }
            set
            {
                if (_resizePercentage != value)
                {
                    _resizePercentage = value;
                    RaisePropertyChanged(() => ResizePercentage);
                }
            }
        }

        /// <summary>
        /// MinResize and MaxResize are fixed at 10 and 100 by SetInitialResizePercentage, the same
        /// bounds used to clamp the starting percentage.
        /// </summary>
        public int MaxResize
        {
            get
            {
                return _maxResize;
            }
            set
            {
                if (_maxResize != value)
                {
                    _maxResize = value;
                    RaisePropertyChanged(() => MaxResize);
                }
            }
        }
        
        public int MinResize
        {
            get
            {
                return _minResize;
            }
            set
            {
                if (_minResize != value)
                {
                    _minResize = value;
                    RaisePropertyChanged(() => MinResize);
                }
            }
        }

        private void KeepOriginalImage()
        {
            // Navigation back happens before the event is raised. Null is published instead of
            // bytes, so subscribers get no replacement data.
            GoBack();
            EventAggregator.GetEvent<ImageResizedEvent>().Publish(null);
        }

        private void KeepResizedImage()
        {
            GoBack();
            EventAggregator.GetEvent<ImageResizedEvent>().Publish(_resizeImageBytes);
        }

        private void SetInitialResizePercentage()
        {
            // The percentage is the ratio of target to original size. With a target of 500000 and
            // an original of 2,000,000 bytes, 500000*100/2000000 gives 25. Integer division
            // truncates, so a 40,000,000-byte original gives 1, which is clamped to 10, and a
            // 300,000-byte original gives 166, clamped to 100. A zero-length array makes this
            // divide by zero and throw.
            int originalFileLength = _originalImageBytes.Length;
            _originalFileLengthMB = originalFileLength / (float) (1000 * 1000);
            
            ResizePercentage = _targetImageSize * 100 / originalFileLength;

            if (ResizePercentage < 10)
            {
                ResizePercentage = 10;
            }
            else if (ResizePercentage > 100)
            {
                ResizePercentage = 100;
            }

            MinResize = 10;
            MaxResize = 100;
            // Runs the first resize at once, so a resized preview and size label exist before the
            // user acts.
            ApplyResize();
        }

        private void ApplyResize()
        {
            // Always resizes from the original bytes, never from the previous result, so repeated
            // applies do not compound. The display switches to the resized copy whatever was shown
            // before.
            _resizeImageBytes = ImageDocumentHelper.ResizeImage(_originalImageBytes, ResizePercentage);
            _resizedImage = ImageDocumentHelper.GetBitmapImage(_resizeImageBytes);
            ShowResizeImage();
            SetFileSizeLabel();
        }

        private void SetFileSizeLabel()
        {
            // Uses the same decimal-megabyte conversion as the original, so the two figures
            // compare directly.
            float resizedFileSizeMB = _resizeImageBytes.Length / (float)(1000 * 1000);
            StringBuilder message = new StringBuilder("Estimated File Sizes:");

            message.AppendFormat(" Original {0}MB", _originalFileLengthMB.ToString("0.00"));
            message.AppendFormat(" - Resized {0}MB", resizedFileSizeMB.ToString("0.00"));
            message.AppendLine();
            message.Append("The resizing may affect the quality of the image, please check if you wish to accept the resized image, or try an alternative resize percentage");
            ResizeInfo = message.ToString();
        }

        private void ShowResizeImage()
        {
            LargeImage = _resizedImage;
            ToggleButtonText = "View Original";
            Title = "Resize Image - Displaying Resized Image";
            // This flag is the only state ToggleImage reads; both Show methods keep it in step
            // with LargeImage.
            _isDisplayingOriginal = false; 
        }

        private void ShowOriginalImage()
        {
            LargeImage = _originalImage;
            ToggleButtonText = "View Rezied";
            Title = "Resize Image - Displaying Original Image";
            _isDisplayingOriginal = true; 
        }

        private void ToggleImage()
        {
            if (_isDisplayingOriginal)
            {
                ShowResizeImage();
            }
            else
            {
                ShowOriginalImage();
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The region context must hold the original image as a byte array. _originalImageBytes
            // has to be set before SetInitialResizePercentage runs, because that method reads its
            // length.
            _originalImageBytes = GetDataFromRegionContext<byte[]>();
            _originalImage = ImageDocumentHelper.GetBitmapImage(_originalImageBytes);
            base.OnNavigatedToView(navigationContext, callback);
            SetInitialResizePercentage(); 
        }
    }
}
