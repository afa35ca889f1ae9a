/*
 * Login result holding the user, the workshop and the token that authorized calls send.
 */
namespace TallerRaldevoApp.Response
{
    public class LoginResponse
    {
        public int id { get; set; }
        public string email { get; set; }
        public string nombre { get; set; }
        public string lastName { get; set; }

        public int idTaller { get; set; }
        public string nombreTaller { get; set; }
        public string urlLogoTaller { get; set; }
        /// <summary>
        /// Null in the empty instance that the service returns when login fails.
        /// </summary>
        public string token { get; set; }
    }
}
