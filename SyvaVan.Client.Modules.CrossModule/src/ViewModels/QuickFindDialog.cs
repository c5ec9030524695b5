/*
 * Holds one settable callback that takes a string, and nothing else.
 */
using System;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    public sealed class QuickFindDialog
    {
        #region Properties
        public Action<string> Callback { get; set; }
        #endregion
    }
}
