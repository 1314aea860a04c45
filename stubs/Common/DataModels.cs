/*
 * Stand-in for the host's data classes: a texture resource and the parameters of the events that
 * start on-canvas tools.
 */
using System.IO;
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels
{
    /// <summary>
    /// A texture file; its name is the file name, extension included.
    /// </summary>
    public class ResourceInfo
    {
        public ResourceInfo(string filePath, string category)
        {
            FilePath = filePath;
            Category = category;
        }

        public string FilePath { get; }
        public string Category { get; }
        public string Name => Path.GetFileName(FilePath);
    }
}

namespace Common.Core.DataModels.Parameters
{
    public class FilterChangedParameters
    {
        public FilterChangedParameters(ILayer layer, IFilterDTO filter)
        {
            Layer = layer;
            Filter = filter;
        }

        public ILayer Layer { get; }
        public IFilterDTO Filter { get; }
    }
}

namespace Common.Core.DataModels.Filters
{
    public class SetOrientationModeChangedParameters : FilterChangedParameters
    {
        public SetOrientationModeChangedParameters(ILayer layer, IFilterDTO filter) : base(layer, filter)
        {
        }
    }

    public class DodgeBurnLayerFilterChangedParameters : FilterChangedParameters
    {
        public DodgeBurnLayerFilterChangedParameters(ILayer layer, IFilterDTO filter) : base(layer, filter)
        {
        }
    }

    public class PlaceCenterModeChangedParameters : FilterChangedParameters
    {
        public PlaceCenterModeChangedParameters(ILayer layer, IFilterDTO filter) : base(layer, filter)
        {
        }
    }
}
