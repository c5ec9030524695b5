namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Defines the limits that can be checked for any row validation in the UI grids
    /// The Value within the JSON File is the position of the allowed value within the CheckGridLimitEnum
    /// e.g Delete 
    /// </summary>
    public enum CheckGridLimitsEnum
    {
        /// <summary>
        /// Used when Deleting any grid items
        /// </summary>
        Delete = 0,

        /// <summary>
        /// Used when doing a MultiUpdate for any items on a grid
        /// </summary>
        MultiUpdate = 1,

        /// <summary>
        /// Used when allowing ordering via multiupdate for grid items
        /// </summary>
        MultiOrder = 2,

        /// <summary>
        /// Used when Quick Adding grid items
        /// </summary>
        QuickAdd = 3,

        /// <summary>
        /// Used when Quick removing grid items
        /// </summary>
        QuickRemove = 4,

        /// <summary>
        /// Used when Quick Replacing grid items
        /// </summary>
        QuickReplace = 5,

        /// <summary>
        /// Used when setting the priority for grid items
        /// </summary>
        Priorities = 6,

        /// <summary>
        /// Used when locking any grid items
        /// </summary>
        LockSets = 7,

        /// <summary>
        /// Used when Unlocking any grid items
        /// </summary>
        UnLockSets = 8,

        /// <summary>
        /// Used when trying to view any items that may still be locked 
        /// </summary>
        ViewLockSets = 9,

        /// <summary>
        /// Used when Assigning Images to any grid items
        /// </summary>
        AssignImages = 10,

        /// <summary>
        /// Used when Editing Images for any grid items
        /// </summary>
        EditImages = 11,

        /// <summary>
        /// Used when Deleting images for any grid items
        /// </summary>
        DeleteImages = 12,

        /// <summary>
        /// Used when Assigning Videos to any grid items
        /// </summary>
        AssignVideos = 13,

        /// <summary>
        /// Used when Editing Videos for any grid items
        /// </summary>
        EditVideos = 14,

        /// <summary>
        /// Used when deleting Videos for any grid items
        /// </summary>
        DeleteVideos = 15,

        /// <summary>
        /// Used when Assigning Documents to any grid items
        /// </summary>
        AssignDocuments = 16,

        /// <summary>
        /// Used when Editing Documents for any grid items
        /// </summary>
        EditDocuments = 17,

        /// <summary>
        /// Used when Deleting Documents for any grid items
        /// </summary>
        DeleteDocuments = 18,

        /// <summary>
        /// Used when Managing Videos for any grid items
        /// </summary>
        ManageVideos = 19,

        /// <summary>
        /// Used when Printing Tray Tags for any grid items
        /// </summary>
        PrintTrayTag = 20,

        /// <summary>
        /// Used when Printing Item labels for any grid items
        /// </summary>
        PrintLabel = 21,

        /// <summary>
        /// Used when Printing the Checklist for any grid items
        /// </summary>
        PrintCheckList = 22,

        /// <summary>
        /// Used when Printing Multiple labels for any grid items
        /// </summary>
        PrintMultiLabels = 23,

        /// <summary>
        /// Used when Managing the cost adjustments
        /// </summary>
        CostAdjustment = 24,
        /// <summary>
        /// Values are positions read from the JSON grid limits file. Append new members with the
        /// next number, and never reorder or renumber existing ones.
        /// </summary>
        ReplaceDescription = 25,
        /// <summary>
        /// Each number here identifies one grid action in the JSON file. Changing it makes the file
        /// refer to a different action.
        /// </summary>
        MultiAddHeader = 26,
        /// <summary>
        /// Sequential numbering must continue without gaps after DecontaminationCertificate so that
        /// new positions line up with the file.
        /// </summary>
        SendRepairService = 27,
        /// <summary>
        /// This is currently the highest position, 28. The next new action would take 29.
        /// </summary>
        DecontaminationCertificate = 28,

        // Members the client's screens of other versions name.
        AddContaminant = 29,
        AddDecontamination = 30,
        AddHeader = 31,
        AddImage = 32,
        AddItem = 33,
        AddVideo = 34,
        CreateDecontaminationMultiPackLimit = 35,
        Document = 36,
        Edit = 37,
        Image = 38,
        InventoryRemoval = 39,
        Lock = 40,
        LockOrUnlock = 41,
        PackGridEditHeader = 42,
        PrintChecklistAndLabel = 43,
        PrintInventory = 44,
        PrintPackLabel = 45,
        PrintTagLabel = 46,
        Print_Tag_Labels = 47,
        Prioritise = 48,
        Reorder = 49,
        RemoveItem = 50,
        ReplaceItem = 51,
        Stock = 52,
        StockRemoveLimit = 53,
        StockRestockLimit = 54,
        TemporaryPriorityLimit = 55,
        TrayCosting = 56,
        Unlock = 57,
        ViewLock = 58,
        ViewLockedSet = 59
    };
}
