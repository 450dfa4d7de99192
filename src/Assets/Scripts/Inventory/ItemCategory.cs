/*
 * Item categories ending in All; Head is zero, the default value.
 */
namespace Inventory
{
    public enum ItemCategory
    {
        Head,
        Chest,
        Arms,
        Legs,
        Feet,
        Hand,
        Ring,
        All
    }
}
