using System;

namespace TallerRaldevoApp.ViewModels
{
    /// <summary>
    /// Se lanza cuando el teléfono no tiene conexión a internet.
    /// </summary>
    public class NoInternetConnectionException : Exception
    {
    }
}
