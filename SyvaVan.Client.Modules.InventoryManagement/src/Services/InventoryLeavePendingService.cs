/*
 * Keeps one PackFullDTO on the local machine by writing it as XML to a fixed file name, and reads
 * it back later. The folder is the ClickOnce data directory when the application is network
 * deployed, and the user profile folder otherwise. Saving replaces any existing file. Loading
 * reads and deserializes the file and then deletes it, so a saved pack comes back from one load
 * only. The _dto field links the steps: saving sets it before serializing, and loading overwrites
 * it and returns it.
 */
namespace SyvaVan.Client.Modules.InventoryManagement.Services
{

    #region Using Directives

    using System;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Xml.Serialization;
    using System.Deployment.Application;

    using SyvaVan.Common.TransferObjects.Inventory;

    #endregion

    [Export(typeof(IInventoryLeavePendingService))]
    public class InventoryLeavePendingService : IInventoryLeavePendingService
    {
        private const string _fileName = "InventoryPendingPackDetails.xml";
        /// <summary>
        /// Shared by the public methods and the private serializers. The serializer reads it, and
        /// the deserializer writes it instead of returning a value.
        /// </summary>
        private PackFullDTO _dto;

        public void SaveDTOToWorkstation(PackFullDTO packDTO)
        {
            _dto = packDTO;
            var s = serializeDTOToString();
            var filePath = getFilePathToSaveTo();

            removeDTOFromWorkstation(filePath);

            using (var file = new StreamWriter(filePath))
            {
                file.Write(s);
                file.Close();
            }
        }

        public PackFullDTO LoadDTOFromWorkstation()
        {
            var filePath = getFilePathToSaveTo();
            if (File.Exists(filePath))
            {
                var fileContents = String.Empty;
                using (var reader = new StreamReader(filePath))
                {
                    fileContents = reader.ReadToEnd();
                    reader.Close();
                }

                // Sets _dto as a side effect, and the method then returns that field.
                deserializeStringToDTO(fileContents);
                
                // Runs only after deserialization succeeds, so a file that fails to parse throws
                // here and is left in place. Once a load succeeds, DoesWorkstationHaveDTO returns
                // false.
                removeDTOFromWorkstation(filePath);
            }

            // With no file present this returns the field as it stands: the pack last saved or
            // loaded by this instance, or null if there has been neither.
            return _dto;
        }

        public void RemoveDTOFromWorkstation()
        {
            removeDTOFromWorkstation(getFilePathToSaveTo());
        }

        public bool DoesWorkstationHaveDTO()
        {
            return File.Exists(getFilePathToSaveTo());
        }

        private void removeDTOFromWorkstation(string filePath)
        {
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }

        private string getFilePathToSaveTo()
        {
            string folderLocation = String.Empty;

            // True only under ClickOnce network deployment. In any other run, such as from a
            // debugger, the file goes to the user profile folder.
            if (ApplicationDeployment.IsNetworkDeployed)
            {
                folderLocation = ApplicationDeployment.CurrentDeployment.DataDirectory;
            }
            else
            {
                folderLocation = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            }

            folderLocation = Path.Combine(folderLocation, _fileName);

            return folderLocation;
        }

        private string serializeDTOToString()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(PackFullDTO));
            StringWriter writer = new StringWriter();

            serializer.Serialize(writer, _dto);
            // Closing a StringWriter keeps its internal buffer, so ToString still returns the full
            // XML afterwards.
            writer.Close();

            return writer.ToString();
        }

        private void deserializeStringToDTO(string fileContents)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(PackFullDTO));
            StringReader reader = new StringReader(fileContents);

            _dto = (PackFullDTO)serializer.Deserialize(reader);
            reader.Close();
        }

    }
}
