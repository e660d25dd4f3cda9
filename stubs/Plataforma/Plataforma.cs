// Stand-in for the phone platform (the Android/iOS heads that run Forms.Init and
// LoadApplication(new App())). It draws nothing: it gives Xamarin.Forms its platform services,
// its resources provider and the store of Application.Properties, holds and registers the
// ICaminho implementation as each platform head does, marks the pages shown as drawn, raises
// Appearing/Disappearing when the visible page changes, and shows alerts by printing them and
// answering with the accept button.
using Newtonsoft.Json;
using QuaneTo.Banco;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace QuaneTo.Plataforma
{
    public static class Plataforma
    {
        /// <summary>The folder of the database file and the stored properties.</summary>
        public static string PastaDados { get; set; } = Directory.GetCurrentDirectory();

        /// <summary>The alerts shown, as "title: message".</summary>
        public static List<string> Alertas { get; } = new List<string>();

        /// <summary>The page on screen.</summary>
        public static Page PaginaVisivel { get; private set; }

        static readonly HashSet<Element> _observados = new HashSet<Element>();
        static bool _iniciada;

        /// <summary>What Forms.Init does on a device.</summary>
        public static void Iniciar(string pastaDados)
        {
            PastaDados = pastaDados;
            Directory.CreateDirectory(pastaDados);

            if (_iniciada)
                return;
            _iniciada = true;

            Device.Info = new Tela();
            Device.PlatformServices = new Servicos();
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new Recursos());
            DependencyService.RegisterSingleton<IDeserializer>(new Propriedades());
            DependencyService.RegisterSingleton<ICaminho>(new Caminho());

            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Plataforma), Page.AlertSignalName, (pagina, alerta) =>
            {
                var texto = alerta.Title + ": " + alerta.Message;
                Alertas.Add(texto);
                Console.WriteLine("Alerta: " + texto + " [" + (alerta.Accept ?? alerta.Cancel) + "]");
                alerta.SetResult(true);
            });
        }

        /// <summary>What LoadApplication does: shows the app's MainPage and starts it.</summary>
        public static Application CarregarAplicativo(Application app)
        {
            _observados.Clear();
            PaginaVisivel = null;
            app.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    Atualizar();
            };
            Atualizar();
            app.SendStart();
            return app;
        }

        /// <summary>
        /// Walks from MainPage to the page on screen, marking each page on the way as drawn and
        /// watching its navigation, and moves Appearing/Disappearing when that page changed.
        /// </summary>
        static void Atualizar()
        {
            Page pagina = Application.Current?.MainPage;
            Page visivel = null;

            while (pagina != null)
            {
                pagina.IsPlatformEnabled = true;
                visivel = pagina;

                if (_observados.Add(pagina))
                {
                    if (pagina is NavigationPage navegacao)
                    {
                        navegacao.Pushed += (s, e) => Atualizar();
                        navegacao.Popped += (s, e) => Atualizar();
                        navegacao.PoppedToRoot += (s, e) => Atualizar();
                    }
                    else if (pagina is MasterDetailPage)
                    {
                        pagina.PropertyChanged += (s, e) =>
                        {
                            if (e.PropertyName == nameof(MasterDetailPage.Detail))
                                Atualizar();
                        };
                    }
                }

                if (pagina is NavigationPage nav)
                    pagina = nav.CurrentPage;
                else if (pagina is MasterDetailPage menu)
                {
                    menu.Master.IsPlatformEnabled = true;
                    pagina = menu.Detail;
                }
                else
                    pagina = null;
            }

            if (visivel == PaginaVisivel)
                return;

            var anterior = PaginaVisivel;
            PaginaVisivel = visivel;

            anterior?.SendDisappearing();
            if (visivel != null)
            {
                Console.WriteLine("Página: " + visivel.GetType().Name + (string.IsNullOrEmpty(visivel.Title) ? "" : " (" + visivel.Title + ")"));
                visivel.SendAppearing();
            }
        }

        class Caminho : ICaminho
        {
            public string ObterCaminho(string NomeArquivoBanco)
            {
                return Path.Combine(PastaDados, NomeArquivoBanco);
            }
        }

        class Recursos : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                // An empty dictionary here, so system styles such as Device.Styles are absent,
                // unlike a device, whose provider fills them.
                return new ResourceDictionary();
            }
        }

        /// <summary>Application.Properties, kept in a file beside the database.</summary>
        class Propriedades : IDeserializer
        {
            static string Arquivo => Path.Combine(PastaDados, "propriedades.json");

            public Task<IDictionary<string, object>> DeserializePropertiesAsync()
            {
                IDictionary<string, object> propriedades = File.Exists(Arquivo)
                    ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(Arquivo))
                    : null;
                return Task.FromResult(propriedades);
            }

            public Task SerializePropertiesAsync(IDictionary<string, object> properties)
            {
                File.WriteAllText(Arquivo, JsonConvert.SerializeObject(properties));
                return Task.CompletedTask;
            }
        }

        class Tela : DeviceInfo
        {
            /// <summary>
            /// Fixed sizes and scaling in this stub, whereas a device reports its own screen.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        class Relogio : Ticker
        {
            Timer _timer;

            protected override void EnableTimer()
            {
                _timer = new Timer(_ => SendSignals(), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        class Servicos : IPlatformServices
        {
            public bool IsInvokeRequired => false;

            /// <summary>
            /// Always Light in this stub, whatever the system setting, where a device reports the
            /// theme the OS uses.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => "Plataforma";

            /// <summary>There is no UI thread: the action runs at once.</summary>
            public void BeginInvokeOnMainThread(Action action) => action();

            public Ticker CreateTicker() => new Relogio();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                    return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "");
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 12;
                    case NamedSize.Large: return 22;
                    default: return 14;
                }
            }

            /// <summary>
            /// Every name gives Color.Default in this stub, where a device resolves the platform's
            /// named colours.
            /// </summary>
            public Color GetNamedColor(string name) => Color.Default;

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                using (var cliente = new HttpClient())
                    return new MemoryStream(await cliente.GetByteArrayAsync(uri));
            }

            /// <summary>
            /// Null in this stub, where a device returns the application's isolated store.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication() => null;

            public void OpenUriAction(Uri uri) => Console.WriteLine("Abrir: " + uri);

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                // The callback runs on a thread-pool thread in this stub, where a device's
                // Device.StartTimer calls it on the main thread.
                timer = new Timer(_ =>
                {
                    if (!callback())
                        timer.Dispose();
                }, null, interval, interval);
            }

            public void QuitApplication() => Environment.Exit(0);

            /// <summary>
            /// Every view measures 100 by 40 in this stub, whatever its content and constraints,
            /// where a device measures the native control.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
                => new SizeRequest(new Size(100, 40));
        }
    }
}
