/*
 * Style resource dictionary built from its XAML file; SharedInstance keeps one instance, so every
 * use of it gets the same object.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TallerRaldevoApp.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GeneralDeviceStyle : ResourceDictionary
    {
        public GeneralDeviceStyle()
        {
            InitializeComponent();
        }

        public static GeneralDeviceStyle SharedInstance { get; } = new GeneralDeviceStyle();
    }
}
