/*
 * Carries the email and password for a login call, with lowercase property names.
 */
namespace TallerRaldevoApp.Requests
{
    public class LoginRequest
    {
        public string emailUsuario { get; set; }
        public string password { get; set; }
    }
}
