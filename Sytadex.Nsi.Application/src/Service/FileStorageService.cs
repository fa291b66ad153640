/*
 * Saves uploaded or received content as files in the system temporary folder. It records each
 * written full path with a UTC time in a shared concurrent map. Each write resolves its target
 * through GetTempFilePath, which rejects names outside that folder, copies the source stream, then
 * registers the path. RemoveFile deletes the file and drops its entry. Chunked uploads depend on
 * call order, because chunk 0 creates the file and later chunks append to it.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace Sytadex.Nsi.Application.Service
{
    public class FileStorageService
    {
        /// <summary>
        /// Keyed by full path; TryAdd keeps the first timestamp when a path is written again, so
        /// rewriting a name does not refresh its time.
        /// </summary>
        private ConcurrentDictionary<string, DateTime> filePaths = new ConcurrentDictionary<string, DateTime>();

        /// <summary>
        /// Adds a chunk of a large file.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <param name="chunkIndex">Index of the chunk.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        public async Task<string> AddChunkFileAsync(IFormFile file, int chunkIndex, CancellationToken cancellationToken = default)
        {
            var filePath = GetTempFilePath(file.FileName);
            // Chunk 0 truncates any earlier file of that name and other indices append, so chunks
            // must arrive one at a time in index order; sending 1 before 0 loses chunk 1.
            using (var fileStream = new FileStream(filePath, chunkIndex == 0 ? FileMode.Create : FileMode.Append, FileAccess.Write))
            {
                await file.CopyToAsync(fileStream, cancellationToken);
            }
            filePaths.TryAdd(filePath, DateTime.UtcNow);
            return filePath;
        }

        /// <summary>
        /// Adds the file asynchronous.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        public async Task<string> AddFileAsync(IFormFile file, CancellationToken cancellationToken = default)
        {
            var filePath = GetTempFilePath(file.FileName);
            // FileMode.Create overwrites any existing file of the same name.
            using (var fileStream = new FileStream(filePath, FileMode.Create))
            {
                await file.CopyToAsync(fileStream, cancellationToken);
            }
            filePaths.TryAdd(filePath, DateTime.UtcNow);
            return filePath;
        }

        /// <summary>
        /// Adds the file asynchronous.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="httpContent">Content of the HTTP.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        public async Task<string> AddFileAsync(string fileName, HttpContent httpContent, CancellationToken cancellationToken = default)
        {
            var filePath = GetTempFilePath(fileName);
            using (var fileStream = new FileStream(filePath, FileMode.Create))
            {
                await httpContent.CopyToAsync(fileStream, cancellationToken);
            }
            filePaths.TryAdd(filePath, DateTime.UtcNow);
            return filePath;
        }

        /// <summary>
        /// Removes the file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public async void RemoveFile(string fileName)
        {
            if (File.Exists(fileName))
            {
                try
                {
                    File.Delete(fileName);
                }
                catch (IOException)
                {
                    // On a failed delete the method returns before the removal below, so the path
                    // stays in the map.
                    return;
                }
                catch (UnauthorizedAccessException)
                {
                    return;
                }
            }
            // The key must be the full path returned by an Add method for this to match an entry.
            filePaths.TryRemove(fileName, out var removedTime);
        }

        private static string GetTempFilePath(string fileName)
        {
            var basePath = Path.GetFullPath(Path.GetTempPath());
            var filePath = Path.GetFullPath(Path.Combine(basePath, fileName));
            // With a base of "/tmp/", "../etc/x" resolves to "/etc/x" and is rejected, and a name
            // that resolves to the folder itself fails the length check.
            if (filePath.Length <= basePath.Length || !filePath.StartsWith(basePath, StringComparison.Ordinal))
            {
                throw new ArgumentException("The file name must refer to a file inside the temporary folder.", nameof(fileName));
            }
            return filePath;
        }
    }
}
