/*
 * Declares the name and category that each sky entry exposes.
 */
namespace Luminar4.Filters.Interfaces
{
    public interface ISkyItem
    {
        string Name { get; }
        string Category { get; }
    }
}
