/*
 * Produces the history step label for a texture change: the filter name alone, or "filter:
 * texture" using the file name with no folder or extension. For example, "Sky" with the path
 * "skies/Sunset.jpg" gives "Sky: Sunset".
 */
using Common.Infrastructure.Interfaces.History;
using Luminar4.Filters.Models.Textures;
using System.IO;

namespace Luminar4.Filters.History
{
	public class TextureHistoryNameBuilder : IHistoryNameBuilder
	{
		private readonly string _filterName;
		private readonly ITexturesModel _model;

		public TextureHistoryNameBuilder(string filterName, ITexturesModel model)
		{
			_filterName = filterName;
			_model = model;
		}
		public string GetStepName()
		{
			var textureName = Path.GetFileNameWithoutExtension(_model.TextureName);
			// A null or empty texture name yields a null or empty result from
			// GetFileNameWithoutExtension, so the label falls back to the filter name.
			return string.IsNullOrEmpty(textureName) ? _filterName : $"{_filterName}: {textureName}";
		}
	}
}
