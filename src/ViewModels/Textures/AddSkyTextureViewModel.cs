/*
 * Serves as the fixed "Add" entry in the "Custom" sky category. Its command sends an analytics
 * event, asks the texture loader for a custom texture, registers it with the textures model, and
 * raises an event with the resulting resource info.
 */
using Common.Core.DataModels;
using Common.Infrastructure.Logics.Special;
using Common.MVVM;
using Common.Web.Helpers;
using Luminar4.Filters.Interfaces;
using Luminar4.Filters.Models.Textures;
using Prism.Commands;
using System;

namespace Luminar4.Filters.ViewModels.Textures
{
    public class AddSkyTextureViewModel : ObservableItem, ISkyItem
    {
        #region Constructors

        public AddSkyTextureViewModel(ITexturesModel texturesModel, TextureLoader textureLoader)
        {
            _texturesModel = texturesModel;
            _textureLoader = textureLoader;
        }

        #endregion

        #region Commands

        private DelegateCommand _addSkyCommand;

        public DelegateCommand AddSkyCommand
        {
            // Created on first access and cached, so every later read returns the same command
            // instance.
            get { return _addSkyCommand ?? (_addSkyCommand = new DelegateCommand(LoadCustomSky)); }
        }

        #endregion

        #region Other properties

        public string Name
        {
            get { return "Add"; }
        }

        public string Category
        {
            get { return "Custom"; }
        }

        #endregion

        #region Events

        public event Action<ResourceInfo> NewSkyTextureAdded;

        #endregion

        #region Protected methods

        private void LoadCustomSky()
        {
            Analytics.Send(AnalyticsEventsEnum.Filter140, null, "");

            LoadCustomTexture();
        }

        /// <summary>
        /// Unlike LoadCustomSky, this method sends no analytics event.
        /// </summary>
        protected void LoadCustomTexture()
        {
            // When the loader returns false, nothing is registered and no event is raised.
            if (_textureLoader.TryLoadCustomTexture(out string inputPath, out string texturePath))
            {
                var resourceInfoArea = _texturesModel.LoadCustomTexture(inputPath, texturePath);
                // The null-conditional call skips raising the event when nothing has subscribed.
                NewSkyTextureAdded?.Invoke(resourceInfoArea);
            }
        }

        #endregion

        #region Private fields

        private readonly ITexturesModel _texturesModel;
        private readonly TextureLoader _textureLoader;

        #endregion
    }
}
