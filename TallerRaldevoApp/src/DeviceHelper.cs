using Xamarin.Essentials;

namespace TallerRaldevoApp
{
    /// <summary>
    /// DeviceHelper class to determine device's resolution
    /// </summary>
    public class DeviceHelper
    {
        //Variables resolucion estandar de telefono pequeño
        private const int smallWidthResolution = 750;
        private const int smallHeightResolution = 1334;

        public static bool EsDispositivoPeque()
        {
            //Obtenemos la informacion de la pantalla
            var displayInfo = DeviceDisplay.MainDisplayInfo;
            // Width and Height are in pixels and follow the current orientation. Both limits must
            // hold: 750x1334 counts as small, 750x1920 does not.
            var widthScreen = displayInfo.Width;
            var heightScreen = displayInfo.Height;

            //Comprobamos la resolución
            return widthScreen <= smallWidthResolution && heightScreen <= smallHeightResolution;
        }
    }
}
