/*
 * Contract for picking a filter texture. It lists regular and custom resources and the supported
 * file extensions, and turns a file path into a ResourceInfo. It also applies a resource, saves to
 * settings and loads by name, and ValueChanged signals a change.
 */
using System;
using System.Collections.Generic;
using Common.Core.DataModels;
using System.Threading.Tasks;

namespace Luminar4.Filters.Models.Textures
{
    public interface ITexturesModel
    {
        event Action ValueChanged;
        string TextureName { get; }
        string Name { get; }

        void LoadOriginal(string name);
        ResourceInfo CreateCustomResourceInfo(string pathToFile);
        void SetTexture(ResourceInfo resourceInfo);
        void SaveToSettings(string filePath);
        string GetCustomTextureFilePath();
        Task<bool> CheckIsCustomItemsChangedAsync();
        void ShowCustomItems();
        IReadOnlyCollection<ResourceInfo> GetResources();
        IReadOnlyCollection<ResourceInfo> GetCustomResources();
        IEnumerable<string> GetSupportedTextureExtensions();
    }
}
