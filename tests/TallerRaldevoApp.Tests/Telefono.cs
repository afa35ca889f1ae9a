using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TallerRaldevoApp.Tests
{
    /// <summary>
    /// The stand-in phone as a test uses it: a fresh web service stand-in on a free loopback port,
    /// the app started as the launcher does, its screen (standard output) and its alerts answered.
    /// </summary>
    public abstract class Telefono : IDisposable
    {
        protected const string Email = "mecanico@tallernorte.example";
        protected const string Password = "norte123";

        static readonly StringWriter pantalla = new StringWriter();
        static readonly TextWriter salida = TextWriter.Synchronized(pantalla);

        readonly Process servicio;
        readonly Queue<bool> respuestas = new Queue<bool>();
        protected readonly List<string> Alertas = new List<string>();

        static Telefono()
        {
            // Swapped once, in the static constructor, so all tests write to the same buffer; the
            // synchronized wrapper lets the app's threads write while a test reads.
            Console.SetOut(salida);
        }

        protected Telefono()
        {
            // The phone's stored values live in a folder of this test run only.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "TallerRaldevoApp.Tests", Guid.NewGuid().ToString()));
            // Each test starts with internet and a large screen, because earlier tests may have
            // changed these static values.
            Xamarin.Essentials.Connectivity.NetworkAccess = Xamarin.Essentials.NetworkAccess.Internet;
            Xamarin.Essentials.DeviceDisplay.MainDisplayInfo = new Xamarin.Essentials.DisplayInfo(1080, 1920);

            // Binding to port 0 makes the system choose a free port; the listener is stopped at
            // once so the service can take that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var puerto = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = $"http://127.0.0.1:{puerto}/WebApiRegistroTaller/api/RegistroTaller";
            Environment.SetEnvironmentVariable("TALLER_API_URL", Url);

            var raiz = Path.GetDirectoryName(typeof(Telefono).Assembly.Location);
            // Walks up from the test assembly's folder until it finds the solution file; at the
            // file system root GetDirectoryName gives null and Path.Combine throws.
            while (!File.Exists(Path.Combine(raiz, "TallerRaldevoApp.slnx")))
            {
                raiz = Path.GetDirectoryName(raiz);
            }
            // Takes the build configuration from the test assembly's path: for
            // bin/Debug/net10.0/x.dll the file's parent is net10.0 and its grandparent Debug, so
            // the service runs from the same configuration's build.
            var configuracion = new DirectoryInfo(typeof(Telefono).Assembly.Location).Parent.Parent.Name;
            var carpeta = Path.Combine(raiz, "stubs", "ApiServer", "bin", configuracion, "net10.0");
            servicio = Process.Start(new ProcessStartInfo("dotnet", $"ApiServer.dll --urls http://127.0.0.1:{puerto}")
            {
                WorkingDirectory = carpeta,
                RedirectStandardOutput = true,
            });
            // The empty handler plus BeginOutputReadLine keep draining the redirected output, so
            // the service does not block on a full pipe.
            servicio.OutputDataReceived += (s, e) => { };
            servicio.BeginOutputReadLine();
            // Polls until the service answers: a POST to Login with no credentials succeeds once
            // it listens, and a refused connection comes out of Result as AggregateException.
            Hasta(() =>
            {
                try
                {
                    return new HttpClient().PostAsync(Url + "/Login", null).Result.IsSuccessStatusCode;
                }
                catch (AggregateException)
                {
                    return false;
                }
            });

            // Records each alert as "Title: Message" and answers it with the next queued tap, or
            // accepts it when none is queued.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alerta) =>
            {
                lock (Alertas)
                {
                    Alertas.Add(alerta.Title + ": " + alerta.Message);
                }
                alerta.SetResult(respuestas.Count > 0 ? respuestas.Dequeue() : true);
            });
        }

        protected string Url { get; }

        /// <summary>What the phone's screen has shown since the app started.</summary>
        protected static string Pantalla
        {
            get
            {
                // Locks the writer, as the synchronized wrapper does for each write, so the text
                // is read between writes.
                lock (salida)
                {
                    return pantalla.ToString();
                }
            }
        }

        protected static NavigationPage Navegacion => (NavigationPage)Application.Current.MainPage;

        protected static Page Actual => Navegacion.CurrentPage;

        /// <summary>Taps the app's icon: starts the MainLauncher activity, as the launcher does.</summary>
        protected static App Iniciar()
        {
            lock (salida)
            {
                // Clears the captured screen so Pantalla shows only what this start prints.
                pantalla.GetStringBuilder().Clear();
            }
            var lanzador = typeof(TallerRaldevoApp.Droid.MainActivity).Assembly.GetTypes()
                .Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            new Context().StartActivity(new Intent(null, lanzador));
            return (App)Application.Current;
        }

        /// <summary>Answers the next alerts with these taps (true: accept, false: cancel).</summary>
        protected void Responder(params bool[] toques)
        {
            foreach (var toque in toques)
            {
                respuestas.Enqueue(toque);
            }
        }

        protected static void Guardar(string usuario, string password, string auto)
        {
            Xamarin.Essentials.SecureStorage.SetAsync("user_name", usuario).Wait();
            Xamarin.Essentials.SecureStorage.SetAsync("user_pass", password).Wait();
            Xamarin.Essentials.SecureStorage.SetAsync("user_auto", auto).Wait();
        }

        protected static string Guardado(string clave) => Xamarin.Essentials.SecureStorage.GetAsync(clave).Result;

        protected static T Vista<T>(Page page, string nombre) where T : Element => page.FindByName<T>(nombre);

        protected static void Pulsar(Element boton) => ((IButtonController)boton).SendClicked();

        /// <summary>Waits, as a user watching the screen would, until the condition holds.</summary>
        protected static void Hasta(Func<bool> condicion)
        {
            // Checks every 50 ms and fails the test after 20 seconds.
            var limite = DateTime.UtcNow.AddSeconds(20);
            while (!condicion())
            {
                Assert.True(DateTime.UtcNow < limite, "the screen never got there");
                Thread.Sleep(50);
            }
        }

        /// <summary>The web service stops answering.</summary>
        protected void ApagarServicio() => servicio.Kill(true);

        /// <summary>Gives the app time to do what it would do, for checks that nothing happened.</summary>
        protected static void Esperar() => Thread.Sleep(1000);

        public void Dispose()
        {
            // Unsubscribes so alerts from later tests do not land in this test's list and queue;
            // Kill(true) also ends the service's child processes.
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            servicio.Kill(true);
            servicio.Dispose();
        }
    }
}
