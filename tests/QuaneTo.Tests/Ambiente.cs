using Microsoft.AspNetCore.Builder;
using QuaneTo.Model;
using QuaneTo.Servicos;
using QuaneTo.Servidor;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuaneTo.Tests
{
    /// <summary>
    /// One test's world: the platform stand-in on a new data folder, the server stand-in on a free
    /// localhost port, and the stored Config pointing at it.
    /// </summary>
    public sealed class Ambiente : IDisposable
    {
        public string Endereco { get; }
        /// <summary>A localhost address where nothing listens.</summary>
        public string EnderecoParado { get; }

        readonly string _pasta;
        readonly WebApplication _servidor;

        public Ambiente()
        {
            _pasta = Path.Combine(Path.GetTempPath(), "quaneto-testes", Guid.NewGuid().ToString("N"));
            Plataforma.Plataforma.Iniciar(_pasta);
            Plataforma.Plataforma.Alertas.Clear();

            Endereco = "http://localhost:" + PortaLivre();
            EnderecoParado = "http://localhost:" + PortaLivre();
            _servidor = ServidorRest.Criar(new[] { "--urls", Endereco });
            _servidor.StartAsync().GetAwaiter().GetResult();

            Configurar(new Config { Endereco = Endereco });
        }

        static int PortaLivre()
        {
            var escuta = new TcpListener(IPAddress.Loopback, 0);
            escuta.Start();
            var porta = ((IPEndPoint)escuta.LocalEndpoint).Port;
            escuta.Stop();
            return porta;
        }

        public void Configurar(Config config) => ConfigServicos.SalvarConfiguracoes(config);

        public void ApontarPara(string endereco)
        {
            var config = ConfigServicos.Configuracoes();
            config.Endereco = endereco;
            ConfigServicos.SalvarConfiguracoes(config);
        }

        /// <summary>Starts the app on the platform stand-in.</summary>
        public App Abrir() => (App)Plataforma.Plataforma.CarregarAplicativo(new App());

        /// <summary>Starts the app, loads the catalogue from the server and logs in as joao.</summary>
        public async Task<App> AbrirLogado()
        {
            var app = Abrir();
            await new GrupoServicos().CarregarGrupos();
            await new ProdutoServicos().CarregarProdutos();
            await new ProdutosComposicaoServicos().CarregarProdutosComposicao();
            await new ObservacaoLctoServicos().CarregarObsLcto();
            var login = (await Visivel<View.LoginPage>()).BindingContext as ViewModel.LoginViewModel;
            login.Login = "joao";
            login.Senha = "123";
            login.EntrarCommand.Execute(null);
            await Esperar(() => Plataforma.Plataforma.PaginaVisivel is not View.LoginPage);
            return app;
        }

        /// <summary>Waits for a page of type T on screen; navigation may finish later.</summary>
        public static async Task<T> Visivel<T>() where T : Page
        {
            await Esperar(() => Plataforma.Plataforma.PaginaVisivel is T);
            return (T)Plataforma.Plataforma.PaginaVisivel;
        }

        /// <summary>Waits for a page whose view model is of type T on screen.</summary>
        public static async Task<T> Contexto<T>()
        {
            await Esperar(() => Plataforma.Plataforma.PaginaVisivel?.BindingContext is T);
            return (T)Plataforma.Plataforma.PaginaVisivel.BindingContext;
        }

        /// <summary>The first element of type T on the page, as laid out by its XAML.</summary>
        public static T Procurar<T>(Element elemento) where T : Element
        {
            if (elemento is T achado)
                return achado;
            return elemento.LogicalChildren.Select(Procurar<T>).FirstOrDefault(x => x != null);
        }

        /// <summary>Chooses an item in the visible page's list, as a tap on its row does.</summary>
        public static void Escolher(object item)
        {
            Procurar<ListView>(Plataforma.Plataforma.PaginaVisivel).SelectedItem = item;
        }

        public static async Task Esperar(Func<bool> condicao)
        {
            for (var i = 0; i < 200 && !condicao(); i++)
                await Task.Delay(50);
            Assert.True(condicao(), "a condição não se cumpriu a tempo");
        }

        /// <summary>Sends order lines straight to the server, as another waiter's phone would.</summary>
        public async Task EnviarAoServidor(string pedidosJson)
        {
            using (var cliente = new HttpClient())
            {
                var resposta = await cliente.PostAsync(Endereco + "/domperapi/rest/servermethods/AlimentaPedidoVarios",
                    new StringContent(pedidosJson, Encoding.UTF8, "application/json"));
                resposta.EnsureSuccessStatusCode();
            }
        }

        public void Dispose()
        {
            _servidor.StopAsync().GetAwaiter().GetResult();
            _servidor.DisposeAsync().AsTask().GetAwaiter().GetResult();
            try { Directory.Delete(_pasta, true); } catch (IOException) { }
        }
    }
}
