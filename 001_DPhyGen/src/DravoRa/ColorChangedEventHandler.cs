/*
 * Delegate receiving the sender and a ColorChangedEventArgs.
 */
namespace DravoRa
{
    public delegate void ColorChangedEventHandler(object sender, ColorChangedEventArgs e);
}
