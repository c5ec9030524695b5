using System.Collections.Generic;
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.Core
{
	/// <summary>
	/// Request sent to change a site's settings. It carries only the list of settings to apply.
	/// </summary>
	public sealed class SiteSettingsUpdateDTO : Request
	{
		/// <summary>
		/// Must not be null. Every rule in SiteSettingsUpdateValidator calls Exists on this list
		/// directly, so a null list fails while validating instead of producing a message. An empty
		/// list passes every rule.
		/// </summary>
		public List<SettingDTO> Settings { get; set; }
	}
}
