/*
 * Wraps a Refit-generated client for the workshop API so that its calls return values instead of
 * throwing. The constructor builds the client once against DireccionApi.Valor. It also links the
 * authorization header to the static BearerToken.Valor, which is shared state read when each
 * request is made. Each method awaits the inner client, and on any exception it returns an empty
 * object or list, so callers see a failure only as default values.
 */
using TallerRaldevoApp.Response;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Refit;

namespace TallerRaldevoApp.RestServices
{
    public static class BearerToken
    {
        public static string Valor { get; set; }
    }

    /// <summary>
    /// Dirección base del servicio web: la variable de entorno TALLER_API_URL, si no la del taller.
    /// Login y datos usan la misma, pues el token del login se envía en las llamadas de datos.
    /// </summary>
    public static class DireccionApi
    {
        public static string Valor => Environment.GetEnvironmentVariable("TALLER_API_URL")
            ?? "https://api.workshop.example/WebApiRegistroTaller/api/RegistroTaller";
    }

    public class RegistroTallerRaldevoApiService : IRegistroTallerRaldevoApi
    {

        /// <summary>
        /// Built once in the constructor; every method forwards to it.
        /// </summary>
        IRegistroTallerRaldevoApi dataService;

        public RegistroTallerRaldevoApiService()
        {
            try
            {
                // The lambda reads BearerToken.Valor when Refit builds a request, not now, so a
                // token stored after construction is still sent; the base address, by contrast, is
                // fixed at this point.
                dataService = RestService.For<IRegistroTallerRaldevoApi>(DireccionApi.Valor, new RefitSettings()
                {
                    AuthorizationHeaderValueGetter = (_, _) => new ValueTask<string>(BearerToken.Valor),
                });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<LoginResponse> DoLoginAsync(string emailUsuario, string password)
        {
            try
            {
                return await dataService.DoLoginAsync(emailUsuario, password);
            }
            catch (Exception)
            {
                // On any exception the caller gets an instance with id 0 and a null token instead
                // of an error.
                return new LoginResponse();
            }
        }

        public async Task<List<PlateResponse>> UploadWorks()
        {
            try
            {
                return await dataService.UploadWorks();
            }
            catch (Exception)
            {
                // An empty list here looks the same as a server reply with no jobs.
                return new List<PlateResponse>();
            }
        }

        public async Task<GenericResponseDataModel> AddActions(int idTrabajo, int idTipoAccion, string observaciones)
        {
            try
            {
                return await dataService.AddActions(idTrabajo, idTipoAccion, observaciones);
            }
            catch (Exception)
            {
                // A failed call gives Result false, the same as a server reply of false.
                return new GenericResponseDataModel();
            }
        }

        public async Task<List<ActionsResponse>> GetActions()
        {
            try
            {
                return await dataService.GetActions();
            }
            catch (Exception)
            {
                // An empty list here looks the same as a server reply with no actions.
                return new List<ActionsResponse>();
            }
        }
    }
}
