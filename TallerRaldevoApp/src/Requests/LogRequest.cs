/*
 * Request body that carries one string payload in Data.
 */
namespace TallerRaldevoApp.Requests
{
    public class LogRequest
    {
        public string Data { get; set; }
    }
}
