/*
 * Empty Entry subclass; its own type lets a custom renderer target it alone.
 */
using Xamarin.Forms;

namespace TallerRaldevoApp.Renderers
{
    public class BorderlessEntry : Entry
    {
    }
}
