/*
 * Pairs a nullable true/false value with a text description.
 */
namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{      
	public class BooleanDescriptionModel    
	{         
		/// <summary>
		/// Null gives a third state besides true and false.
		/// </summary>
		public bool? Value { get; set; }
	          
		public string Description { get; set; }     
	} 
} 
