/*
 * Keeps the chosen texture in an OptionalDataModel<string>: its value holds the file path and its
 * optional info holds the texture name. Any change is re-raised as ValueChanged for view models.
 * Built-in and custom resource lists and the supported extensions come from the resources
 * provider. Changes to the custom folder are found by hashing the directory on a worker thread and
 * comparing the result with the last hash seen.
 */
using Common.Core.DataModels;
using Common.Core.Helpers;
using Common.Core.Helpers.Storages.Utilidades.Paths;
using Common.Core.Storages.Files;
using Common.Infrastructure.Helpers;
using Common.Infrastructure.Logics.Loggers;
using Common.Settings;
using Luminar.Filters.Models.Effects;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Luminar4.Filters.Models.Textures
{
    internal abstract class TexturesModel : ITexturesModel
    {
        private readonly OptionalDataModel<string> _datamodel;
        protected ICommonSettings Settings { get; }
        protected IResourcesProvider ResourcesProvider {  get; }

        /// <summary>
        /// The last directory hash seen. It is null until the first check, so the first non-null
        /// hash always counts as a change.
        /// </summary>
        private string _folderHash;
                
        protected TexturesModel(
            OptionalDataModel<string> datamodel,
            ICommonSettings settings,
            IResourcesProvider resourcesProvider)
        {
            ResourcesProvider = resourcesProvider;
            _datamodel = datamodel;
            Settings = settings;
            _datamodel.ValueChanged += OnValueChanged;
        }

        public event System.Action ValueChanged;

        public string Name => _datamodel.Name;

        public virtual void SetTexture(ResourceInfo resourceInfo)
        {
            string filePath = resourceInfo?.FilePath;
            // A null resource or one without a path is ignored, and the current texture stays
            // unchanged.
            if (resourceInfo is null || string.IsNullOrEmpty(filePath))
                return;

            // The name is stored before the value, so anything that reacts to the value update
            // already sees the new TextureName.
            _datamodel.SetOptionalDataInfo(resourceInfo.Name);
            _datamodel.UpdateValue(filePath, true);
        }

        public void LoadOriginal(string name)
        {
            // An empty path marks the original texture, while its name is kept in the optional
            // info. The name is stored first, as in SetTexture.
            _datamodel.SetOptionalDataInfo(name);
            _datamodel.UpdateValue(string.Empty, true);
        }
        
        public string TextureName => _datamodel.OptionalDataInfo;

        private void OnValueChanged()
        {
            ValueChanged?.Invoke();
        }

        public virtual ResourceInfo CreateCustomResourceInfo(string pathToFile)
        {
            // Base resources get a null category; subclasses may assign one from the file.
            return new ResourceInfo(pathToFile, null);
        }

        public abstract void SaveToSettings(string pathToFile);
        public abstract string GetCustomTextureFilePath();

        public Task<bool> CheckIsCustomItemsChangedAsync()
        {
            // Runs on the thread pool, so _folderHash is read and written from a worker thread.
            return Task.Run(() => 
            {
                var folder = ResourcesProvider.GetCustomResourcesDirectoryPath();
                string hash = DirectoryOperationsHelper.GetDirectoryHash(folder);
                // A null hash reports no change and leaves the stored hash as it was.
                if(hash !=null && hash != _folderHash)
                {
                    _folderHash = hash;
                    Log.Info($"Folder ({folder}) hash changed to {_folderHash}");
                    return true;
                }

                return false;
            });
        }

        public void ShowCustomItems()
        {
            string folder = ResourcesProvider.GetCustomResourcesDirectoryPath();
            // The folder is opened only when CreateDirectory returns true.
            if (DirectoryOperationsHelper.CreateDirectory(folder))
            {
                ProcessRunner.Start(folder, waitToExit: false);
            }    
        }

        public IReadOnlyCollection<ResourceInfo> GetResources()
        {
            return ResourcesProvider.GetResources();
        }

        public IReadOnlyCollection<ResourceInfo> GetCustomResources()
        {
            return ResourcesProvider.GetCustomResources();
        }

        public IEnumerable<string> GetSupportedTextureExtensions()
        {
            return ResourcesProvider.GetSupportedTextureExtensions();
        }
    }
}
