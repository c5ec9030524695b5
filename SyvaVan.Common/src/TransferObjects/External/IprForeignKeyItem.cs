/*
 * Pairs a name with the identity inherited from TransferObject.
 */
using System;
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.External
{
    public class IprForeignKeyItem : TransferObject
    {
        public String Name { get; set; }
    }
}
