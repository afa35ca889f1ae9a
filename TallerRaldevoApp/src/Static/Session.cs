/*
 * Holds the signed-in user and workshop in static properties that can be read anywhere in the app
 * until they are overwritten.
 */
using TallerRaldevoApp.Response;
using Xamarin.Forms;

namespace TallerRaldevoApp.Static
{
    public static class Session
    {
        public static LoginResponse LoginResponse { get; set; }

        /// <summary>
        /// These are separate properties, so replacing LoginResponse does not update them, and
        /// changing them does not update it.
        /// </summary>
        public static int id { get; set; }
        public static string email { get; set; }
        public static string nombre { get; set; }
        public static string lastName { get; set; }

        public static int idTaller { get; set; }
        public static string nombreTaller { get; set; }
        public static string urlLogoTaller { get; set; }

    }
}
