/*
 * Six sort orders; Name is value zero, the enum default.
 */
namespace DravoRa
{
    public enum ColorSortOrder
    {
        Name, Brightness, Hue, Saturation, Distance, Unsorted
    }
}
