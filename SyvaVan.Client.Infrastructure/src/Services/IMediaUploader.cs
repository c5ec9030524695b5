/*
 * Declares file upload from a path or an open stream, each returning a string, with progress
 * reported through an event.
 */
using System;
using System.IO;

namespace SyvaVan.Client.Infrastructure.Services
{
    public interface IMediaUploader
    {
        event EventHandler<StreamProgressEventArgs> ProgressChanged;

        String Upload(String path, String filename);

        String Upload(Stream stream, String filename);
    }
}
