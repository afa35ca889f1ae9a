// Stand-in for the workshop's web service (WebApiRegistroTaller/api/RegistroTaller): users and
// works come from data.json, tokens and actions are kept in memory. Its JSON shapes are the
// app's own Response classes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using TallerRaldevoApp.Response;

var app = WebApplication.CreateBuilder(args).Build();

var datos = JsonSerializer.Deserialize<Datos>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")),
    new JsonSerializerOptions(JsonSerializerDefaults.Web));
var tokens = new Dictionary<string, Usuario>();
var acciones = new List<Accion>();

// Usuario del token Bearer de la petición, o null
Usuario Autenticado(HttpRequest request)
{
    var cabecera = request.Headers.Authorization.ToString();
    lock (tokens)
    {
        return cabecera.StartsWith("Bearer ") && tokens.TryGetValue(cabecera["Bearer ".Length..], out var usuario) ? usuario : null;
    }
}

// Segundos trabajados en el trabajo de la acción hasta ella: de cada inicio o reanudación a la siguiente pausa o parada
int Segundos(Accion accion)
{
    double total = 0;
    DateTimeOffset? desde = null;
    foreach (var anterior in acciones.Where(a => a.Trabajo.id == accion.Trabajo.id && a.Id <= accion.Id))
    {
        if (anterior.Tipo == 1 || anterior.Tipo == 3)
        {
            desde ??= anterior.Instante;
        }
        else if (desde != null)
        {
            total += (anterior.Instante - desde.Value).TotalSeconds;
            desde = null;
        }
    }
    return (int)total;
}

var api = app.MapGroup("/WebApiRegistroTaller/api/RegistroTaller");

api.MapPost("/Login", (string emailUsuario = null, string password = null) =>
{
    var usuario = datos.usuarios.FirstOrDefault(u => !string.IsNullOrEmpty(emailUsuario) && !string.IsNullOrEmpty(password)
        && u.email == emailUsuario && u.password == password);
    if (usuario == null)
    {
        return new LoginResponse();
    }
    var token = Convert.ToHexString(System.Security.Cryptography.RandomNumberGenerator.GetBytes(32));
    lock (tokens)
    {
        tokens[token] = usuario;
    }
    return new LoginResponse
    {
        id = usuario.id, email = usuario.email, nombre = usuario.nombre, lastName = usuario.lastName,
        idTaller = usuario.idTaller, nombreTaller = usuario.nombreTaller, urlLogoTaller = usuario.urlLogoTaller, token = token,
    };
});

api.MapGet("/Trabajos", (HttpRequest request) =>
{
    var usuario = Autenticado(request);
    if (usuario == null)
    {
        return Results.Unauthorized();
    }
    lock (acciones)
    {
        return Results.Ok(datos.trabajos
            .Where(t => t.idTaller == usuario.idTaller && !acciones.Any(a => a.Trabajo.id == t.id && a.Tipo == 5))
            .Cast<PlateResponse>().ToList());
    }
});

api.MapPost("/Acciones", (HttpRequest request, int idTrabajo = 0, int idTipoAccion = 0, string observaciones = null) =>
{
    var usuario = Autenticado(request);
    if (usuario == null)
    {
        return Results.Unauthorized();
    }
    var trabajo = datos.trabajos.FirstOrDefault(t => t.id == idTrabajo && t.idTaller == usuario.idTaller);
    if (trabajo == null || idTipoAccion < 1 || idTipoAccion > 5)
    {
        return Results.Ok(new GenericResponseDataModel { Result = false });
    }
    lock (acciones)
    {
        acciones.Add(new Accion(acciones.Count + 1, usuario, trabajo, idTipoAccion, DateTimeOffset.Now, observaciones));
    }
    return Results.Ok(new GenericResponseDataModel { Result = true });
});

api.MapGet("/Acciones", (HttpRequest request) =>
{
    var usuario = Autenticado(request);
    if (usuario == null)
    {
        return Results.Unauthorized();
    }
    lock (acciones)
    {
        return Results.Ok(acciones
            .Where(a => a.Usuario.id == usuario.id && a.Instante.Date == DateTimeOffset.Now.Date)
            .OrderByDescending(a => a.Id)
            .Select(a => new ActionsResponse
            {
                id = a.Id, tipoAccion = a.Tipo, instante = a.Instante.ToString("yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture),
                matricula = a.Trabajo.matricula, idtrabajo = a.Trabajo.id, nombreTarea = a.Trabajo.nombreTarea,
                nombreCortoTarea = a.Trabajo.nombreCortoTarea, observaciones = a.Observaciones, segundosInvertidosEnTrabajo = Segundos(a),
            }).ToList());
    }
});

app.Run();

class Usuario : LoginResponse
{
    public string password { get; set; }
}

class Trabajo : PlateResponse
{
    public int idTaller { get; set; }
}

class Datos
{
    public List<Usuario> usuarios { get; set; }
    public List<Trabajo> trabajos { get; set; }
}

record Accion(int Id, Usuario Usuario, Trabajo Trabajo, int Tipo, DateTimeOffset Instante, string Observaciones);
