/*
 * The declared order is red, blue, green, so green has value 2.
 */
namespace DravoRa
{
    public enum ZAxis
    {
        red, blue, green
    }
}
