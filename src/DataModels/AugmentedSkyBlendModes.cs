/*
 * String constants naming sky blend modes. Code that compares against them depends on these exact
 * spellings, including the space in ALPHA BLEND.
 */
namespace Luminar4.Filters.DataModels
{
    public static class AugmentedSkyBlendModes
    {
        public const string Lighten = "LIGHTEN";
        public const string AlphaBlend = "ALPHA BLEND";
        public const string Multiply = "MULTIPLY";
        public const string Add = "ADD";
        public const string Screen = "SCREEN";
    }
}
