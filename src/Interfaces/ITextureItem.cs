/*
 * Identifies a texture by its names and category, and flags custom textures.
 */
namespace Luminar4.Filters.Interfaces
{
    public interface ITextureItem
    {
        string FullName { get; }
        string Name { get; }
        string Category { get; }
        bool IsCustom { get; }
    }
}
