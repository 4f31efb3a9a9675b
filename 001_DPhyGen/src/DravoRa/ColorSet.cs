/*
 * Three color sets; System, value zero, is the enum default.
 */
namespace DravoRa
{
    public enum ColorSet
    {
        System, Web, Custom
    };
}
