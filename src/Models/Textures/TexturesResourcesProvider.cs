/*
 * Lists the textures of one kind from the host's folders: the built-in ones under the resources
 * folder and the user's own under the user content folder, each in a sub-folder named for the
 * kind. A texture's category is the name of the folder below that one which holds it, and none
 * for a file that lies in the kind's folder itself. Only files with a supported extension count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.Storages.Files;
using Common.Infrastructure.ApplicationEnvironment;

namespace Luminar4.Filters.Models.Textures
{
    internal abstract class TexturesResourcesProvider : IResourcesProvider
    {
        private static readonly string[] SupportedTextureExtensions = { ".jpg", ".jpeg", ".png" };

        private readonly IPathsProvider _pathsProvider;
        private readonly string _folderName;

        protected TexturesResourcesProvider(IPathsProvider pathsProvider, string folderName)
        {
            _pathsProvider = pathsProvider;
            _folderName = folderName;
        }

        public IReadOnlyCollection<ResourceInfo> GetResources()
        {
            return GetResources(Path.Combine(_pathsProvider.ResourcesFolder, _folderName));
        }

        public IReadOnlyCollection<ResourceInfo> GetCustomResources()
        {
            return GetResources(GetCustomResourcesDirectoryPath());
        }

        public string GetCustomResourcesDirectoryPath()
        {
            return Path.Combine(_pathsProvider.UserContentFolder, _folderName);
        }

        public IEnumerable<string> GetSupportedTextureExtensions()
        {
            return SupportedTextureExtensions;
        }

        private static IReadOnlyCollection<ResourceInfo> GetResources(string folder)
        {
            if (!Directory.Exists(folder))
            {
                return new List<ResourceInfo>();
            }

            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                            .Where(x => SupportedTextureExtensions.Contains(Path.GetExtension(x).ToLowerInvariant()))
                            .OrderBy(x => x, StringComparer.OrdinalIgnoreCase)
                            .Select(x => new ResourceInfo(x, GetCategory(folder, x)))
                            .ToList();
        }

        private static string GetCategory(string folder, string filePath)
        {
            var fileFolder = Path.GetDirectoryName(filePath);
            return Path.GetFullPath(fileFolder) == Path.GetFullPath(folder) ? null : Path.GetFileName(fileFolder);
        }
    }
}
