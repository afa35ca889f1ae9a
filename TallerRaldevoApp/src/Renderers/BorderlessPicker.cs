/*
 * Empty Picker subclass; its own type lets a custom renderer target it alone.
 */
using Xamarin.Forms;

namespace TallerRaldevoApp.Renderers
{
    public class BorderlessPicker : Picker
    {
    }
}
