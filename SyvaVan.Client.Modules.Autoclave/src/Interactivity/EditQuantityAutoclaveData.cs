/*
 * Confirmation payload for a quantity prompt; ShowInformationMessage is true only when
 * InformationMessage is neither null nor empty, so a blank message stays hidden.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace SyvaVan.Client.Modules.Autoclave.Interactivity
{
	public sealed class EditQuantityAutoclaveData : Confirmation
	{
		public int Quantity { get; set; }

		public string InformationMessage { get; set; }
		public bool ShowInformationMessage { get { return !string.IsNullOrEmpty(InformationMessage); } }
	}
}
