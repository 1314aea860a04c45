/*
 * A list entry that stands in for adding a user texture rather than showing one. Its command sends
 * an analytics event and asks the texture loader for a file. If the loader succeeds, it registers
 * the file with the textures model and raises NewTextureAdded with the model's ResourceInfo. Its
 * fixed name, the "Custom" category and IsCustom being true place it with the custom textures.
 */
using Common.Core.DataModels;
using Common.Infrastructure.Logics.Special;
using Common.Web.Helpers;
using Luminar4.Filters.Interfaces;
using Luminar4.Filters.Models.Textures;
using Prism.Commands;
using System;
using Common.MVVM;

namespace Luminar4.Filters.ViewModels.Textures
{
    public class AddTextureViewModel : ObservableItem, ITextureItem
    {
        private readonly ITexturesModel _texturesModel;
        private readonly TextureLoader _textureLoader;
        private DelegateCommand _addTextureCommand;

        public AddTextureViewModel(ITexturesModel texturesModel, TextureLoader textureLoader)
        {
            _texturesModel = texturesModel;
            _textureLoader = textureLoader;
        }

        public DelegateCommand AddTextureCommand => _addTextureCommand ?? (_addTextureCommand = new DelegateCommand(LoadCustomTexture));

        public string Name => "Add";

        public string Category => "Custom";

        public string FullName { get; } = "";

        public bool IsCustom => true;

        public event Action<ResourceInfo> NewTextureAdded;

        protected void LoadCustomTexture()
        {
            Analytics.Send(AnalyticsEventsEnum.CustomTextureUploaded, null, "");
            var loadTextureSuccess = _textureLoader.TryLoadCustomTexture(
                out var resourcePath,
                out var resourceCategory);

            // A false result, such as no file being picked, ends here with no model change and no
            // event, though the analytics event has already been sent.
            if (!loadTextureSuccess)
                return;

            var resourceInfo = _texturesModel.LoadCustomTexture(resourcePath, resourceCategory);

            NewTextureAdded?.Invoke(resourceInfo);
        }
    }
}
