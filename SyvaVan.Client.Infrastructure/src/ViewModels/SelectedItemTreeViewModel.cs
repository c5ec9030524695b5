using System;
using System.Collections.Generic;

namespace SyvaVan.Client.Infrastructure.ViewModels
{
    /// <summary>
    /// One tickable node of a two-level selection tree (e.g. an area and its positions).
    /// </summary>
    public class SelectedItemTreeViewModel : ViewModel
    {
        private bool _isSelected;

        public SelectedItemTreeViewModel()
        {
            Children = new List<SelectedItemTreeViewModel>();
        }

        /// <summary>
        /// The record the node stands for; null for a group that is no record itself.
        /// </summary>
        public Guid? Id { get; set; }

        public string Description { get; set; }

        public List<SelectedItemTreeViewModel> Children { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged(() => IsSelected);
                }
            }
        }
    }
}
