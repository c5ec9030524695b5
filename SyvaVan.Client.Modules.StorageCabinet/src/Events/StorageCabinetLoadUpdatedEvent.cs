/*
 * Defines a Prism composite event that carries a storage cabinet load transfer object as its
 * payload.
 */
using Microsoft.Practices.Prism.Events;
using SyvaVan.Common.TransferObjects.StorageCabinet;

namespace SyvaVan.Client.Modules.StorageCabinet.Events
{
  public class StorageCabinetLoadUpdatedEvent : CompositePresentationEvent<StorageCabinetLoadDTO>
  {
  }
}
