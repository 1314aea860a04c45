/*
 * Lets the user pick a texture file in a load dialog and works out where that file would sit among
 * the custom resources. TryLoadCustomTexture builds the dialog's file filter from the resources
 * provider's supported extensions and shows the dialog. On OK it hands the chosen path to
 * ValidateTextureSavePath, which joins the bare file name onto the custom resources directory and
 * passes the result to the path validator. Only the source path and the validator's output path
 * are returned.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Core.Helpers.Interfaces;
using Common.Core.Storages.Files;
using Common.Infrastructure.Interfaces.Dialogs;

namespace Luminar4.Filters.Models.Textures
{
    public class TextureLoader
    {
        private readonly IDialogCreator _dialogCreator;
        private readonly IResourcesProvider _resourcesProvider;
        private readonly IPathValidator _pathValidator;

        public TextureLoader(IDialogCreator dialogCreator, IResourcesProvider resourcesProvider, IPathValidator pathValidator)
        {
            _dialogCreator = dialogCreator;
            _resourcesProvider = resourcesProvider;
            _pathValidator = pathValidator;
        }

        /// <summary>
        /// Both out values start as null. pathToSourceFile is set whenever the dialog returns OK,
        /// even if validation then fails, so a false result can still carry a source path.
        /// </summary>
        public bool TryLoadCustomTexture(out string pathToSourceFile, out string pathToOutputFile)
        {
            var dialog = _dialogCreator.CreateLoadDialog(GetTexturesExtensions());

            pathToSourceFile = null;
            pathToOutputFile = null;
            var result = false;

            if(dialog.ShowDialog() == Common.Infrastructure.Enums.Dialogs.DialogResult.OK)
            {
                pathToSourceFile = dialog.FileName;

                if(ValidateTextureSavePath(pathToSourceFile, out pathToOutputFile))
                    result = true;
            }

            return result;
        }

        private bool ValidateTextureSavePath(string pathToSourceFile, out string pathToOutputFile)
        {
            var customResourcesDirectoryPath = _resourcesProvider.GetCustomResourcesDirectoryPath();
            var resourceFileName = Path.GetFileName(pathToSourceFile);

            // Only the file name of the source is kept, so picking dir/a/sky.jpg with custom
            // directory dir/custom checks dir/custom/sky.jpg. The output path is whatever the
            // validator writes.
            if(_pathValidator.ValidatePath(Path.Combine(customResourcesDirectoryPath, resourceFileName), out pathToOutputFile, false))
                return true;

            return false;
        }

        private string GetTexturesExtensions()
        {
            var extensions = CreateFilesFilter(GetSupportedTextureExtensions());
            // The same pattern list fills both halves of a single filter entry. If the provider
            // returns .jpg and .png, this gives "*.jpg;*.png|*.jpg;*.png".
            return $"{extensions}|{extensions}";
        }

        private IEnumerable<string> GetSupportedTextureExtensions()
        {
            return _resourcesProvider.GetSupportedTextureExtensions();
        }

        private static string CreateFilesFilter(IEnumerable<string> filesExtensions)
        {
            var filter = filesExtensions.Select(x => $"*{x}");
            return string.Join(";", filter);
        }
    }
}
