/*
 * Stand-in for the host's file helpers: the open-file dialog (Windows Forms, which also runs
 * under Mono), the list of image file types and the directory helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Common.Infrastructure.Enums;

namespace Common.Files.Helpers
{
    public static class FileDialogHelper
    {
        public static OpenFileDialog CreateLoadDialog(string filter)
        {
            return new OpenFileDialog { Filter = filter, CheckFileExists = true, Multiselect = false };
        }

        /// <summary>
        /// ".jpg", ".png" give "*.jpg;*.png".
        /// </summary>
        public static string CreateFilesFilter(IEnumerable<string> extensions)
        {
            return string.Join(";", extensions.Select(x => $"*{x}"));
        }
    }
}

namespace Common.Core.Helpers.Storages.Utilidades.Paths
{
    public static class ImageFileTypes
    {
        /// <summary>
        /// Photo formats that the editor opens as images. PNG, which carries transparency, is
        /// handled as a texture format and is not among them.
        /// </summary>
        private static readonly string[] PhotoExtensions = { ".jpg", ".jpeg", ".tif", ".tiff", ".bmp", ".dng", ".cr2", ".nef", ".arw" };

        public static IEnumerable<string> GetExtensions(ImageFileTypeEnum fileType)
        {
            return PhotoExtensions;
        }
    }
}

namespace Common.Core.Helpers
{
    public static class DirectoryOperationsHelper
    {
        /// <summary>
        /// A hash of the names, sizes and write times of the files in the folder and below it; null
        /// when the folder does not exist.
        /// </summary>
        public static string GetDirectoryHash(string folder)
        {
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return null;
            }

            var text = new StringBuilder();
            foreach (var file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(x => x, StringComparer.Ordinal))
            {
                var info = new FileInfo(file);
                text.Append(file).Append('|').Append(info.Length).Append('|').Append(info.LastWriteTimeUtc.Ticks).Append('\n');
            }

            using (var sha = SHA1.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text.ToString()));
                return BitConverter.ToString(hash).Replace("-", string.Empty);
            }
        }

        /// <summary>
        /// True when the folder exists afterwards.
        /// </summary>
        public static bool CreateDirectory(string folder)
        {
            try
            {
                Directory.CreateDirectory(folder);
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
            {
                return false;
            }
        }
    }
}
