namespace SyvaVan.Client.Infrastructure.Util
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using SyvaVan.Client.Infrastructure.DownloadMediaService;

    /// <summary>
    /// Opens, prints and plays stored documents and videos with the programs Windows associates
    /// with their file types. Stored bytes are first written to a file in the temporary folder.
    /// </summary>
    public static class DocumentHelper
    {
        /// <summary>
        /// Opens the document under its file name (the name's extension picks the program).
        /// </summary>
        public static void OpenDocument(byte[] fileStream, string fileName)
        {
            string path = WriteTemporaryFile(fileStream, fileName);
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }

        /// <summary>
        /// Opens the document under its title with the extension given (".pdf", for example).
        /// </summary>
        public static void OpenDocument(byte[] fileStream, string title, string extension)
        {
            OpenDocument(fileStream, (title ?? string.Empty) + (extension ?? string.Empty));
        }

        /// <summary>
        /// Sends the document to the printer through its program's "printto" command.
        /// </summary>
        public static void PrintDocument(byte[] fileStream, string fileName, string printer)
        {
            string path = WriteTemporaryFile(fileStream, fileName);
            Process.Start(new ProcessStartInfo(path)
            {
                UseShellExecute = true,
                Verb = "printto",
                Arguments = "\"" + printer + "\"",
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden
            });
        }

        /// <summary>
        /// Plays a video: an external one is opened at its address; a stored one is downloaded
        /// from the server's media service first and saved under its title and video type.
        /// </summary>
        public static void OpenVideo(string videoNameOrUrl, bool isExternal, string title, string videoType)
        {
            if (isExternal)
            {
                Process.Start(new ProcessStartInfo(videoNameOrUrl) { UseShellExecute = true });
                return;
            }

            var client = new DownloadMediaServiceClient();
            byte[] video;
            try
            {
                using (Stream stream = client.GetMedia(videoNameOrUrl))
                using (var memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    video = memory.ToArray();
                }

                client.Close();
            }
            catch
            {
                client.Abort();
                throw;
            }

            string extension = string.IsNullOrEmpty(videoType) ? Path.GetExtension(videoNameOrUrl) : videoType;
            if (!string.IsNullOrEmpty(extension) && !extension.StartsWith(".", StringComparison.Ordinal))
            {
                extension = "." + extension;
            }

            OpenDocument(video, string.IsNullOrEmpty(title) ? Path.GetFileNameWithoutExtension(videoNameOrUrl) : title, extension);
        }

        private static string WriteTemporaryFile(byte[] fileStream, string fileName)
        {
            string safeName = string.IsNullOrWhiteSpace(fileName) ? Guid.NewGuid().ToString() : fileName;
            foreach (char invalid in Path.GetInvalidFileNameChars())
            {
                safeName = safeName.Replace(invalid, '_');
            }

            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, safeName);
            File.WriteAllBytes(path, fileStream ?? new byte[0]);
            return path;
        }
    }
}
