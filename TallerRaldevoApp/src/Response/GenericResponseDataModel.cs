/*
 * Wraps a single success flag; a default instance reads false.
 */
namespace TallerRaldevoApp.Response
{
    public class GenericResponseDataModel
    {
        public bool Result { get; set; }
    }
}
