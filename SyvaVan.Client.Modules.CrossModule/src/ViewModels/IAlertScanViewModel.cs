using System.Windows.Input;


namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Interface required for the commands, on the ViewModel.
    /// </summary>
    public interface IAlertScanViewModel
    {
        /// <summary>
        /// Gets the technical documents command.
        /// </summary>
        /// <value>
        /// The technical documents command.
        /// </value>
        ICommand TechnicalDocumentCommand { get; }

        /// <summary>
        /// Gets the instruction documents.
        /// </summary>
        /// <value>
        /// The instruction documents.
        /// </value>
        ICommand InstructionDocumentCommand { get; }

        /// <summary>
        /// Gets the information documents.
        /// </summary>
        /// <value>
        /// The information documents.
        /// </value>
        ICommand InformationDocumentCommand { get; }

        /// <summary>
        /// Gets the display image command.
        /// </summary>
        /// <value>
        /// The display image command.
        /// </value>
        ICommand DisplayImageCommand { get; }

        /// <summary>
        /// Gets the display pack item command.
        /// </summary>
        /// <value>
        /// The display pack item command.
        /// </value>
        ICommand DisplayPackItemCommand { get; }

        /// <summary>
        /// Gets the non conformance media command.
        /// </summary>
        /// <value>
        /// The non conformance media command.
        /// </value>
        ICommand NonConformMediaCommand { get; }
    }
}
