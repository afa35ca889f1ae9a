using System.Collections.Generic;
using System.Threading.Tasks;
using Refit;
using TallerRaldevoApp.Response;

namespace TallerRaldevoApp.RestServices
{
    /// <summary>
    /// Llamadas al servicio web del taller; las rutas son relativas a la dirección base. Las de
    /// datos llevan el token que devuelve el login.
    /// </summary>
    public interface IRegistroTallerRaldevoApi
    {
        [Post("/Login")]
        Task<LoginResponse> DoLoginAsync(string emailUsuario, string password);

        [Get("/Trabajos")]
        [Headers("Authorization: Bearer")]
        Task<List<PlateResponse>> UploadWorks();

        [Post("/Acciones")]
        [Headers("Authorization: Bearer")]
        Task<GenericResponseDataModel> AddActions(int idTrabajo, int idTipoAccion, string observaciones);

        [Get("/Acciones")]
        [Headers("Authorization: Bearer")]
        Task<List<ActionsResponse>> GetActions();
    }
}
