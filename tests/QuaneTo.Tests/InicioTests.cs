/*
 * Tests start-up and login: which page opens with and without a saved login, how a refused login
 * is reported, and that logging out clears the saved login. Each Ambiente has a new data folder,
 * so no login is saved when a test begins.
 */
using QuaneTo.Servicos;
using QuaneTo.View;
using QuaneTo.ViewModel;
using System.Threading.Tasks;
using Xunit;

namespace QuaneTo.Tests
{
    public class InicioTests
    {
        [Fact]
        public async Task SemLoginSalvoAbreALogin()
        {
            using (var ambiente = new Ambiente())
            {
                ambiente.Abrir();

                await Ambiente.Visivel<LoginPage>();
            }
        }

        [Fact]
        public async Task LoginCertoChegaAoMenuEFicaSalvo()
        {
            using (var ambiente = new Ambiente())
            {
                // With VisualizaMesas off, the entry screen, not the table grid, follows the menu.
                ambiente.Configurar(new Model.Config { Endereco = ambiente.Endereco, VisualizaMesas = false });
                var app = await ambiente.AbrirLogado();

                var menu = Assert.IsType<MenuPage>(((Xamarin.Forms.NavigationPage)app.MainPage).CurrentPage);
                Assert.Contains("João", ((MenuViewModel)menu.BindingContext).TextoSair);
                await Ambiente.Visivel<MesaComandaPage>();

                // The login stays saved: the next start opens the menu.
                app.SendSleep();
                ambiente.Abrir();
                Assert.IsType<MenuPage>(((Xamarin.Forms.NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage);
            }
        }

        /// <summary>
        /// A wrong password and an empty password give different messages.
        /// </summary>
        [Theory]
        [InlineData("joao", "999", "Login ou senha incorretos.")]
        [InlineData("joao", "", "Informe o login e a senha.")]
        public async Task LoginRecusadoDeixaMensagem(string login, string senha, string mensagem)
        {
            using (var ambiente = new Ambiente())
            {
                ambiente.Abrir();
                var contexto = await Ambiente.Contexto<LoginViewModel>();
                contexto.Login = login;
                contexto.Senha = senha;

                contexto.EntrarCommand.Execute(null);

                await Ambiente.Esperar(() => contexto.Mensagem == mensagem);
                // A refused login stays on the login page.
                await Ambiente.Visivel<LoginPage>();
            }
        }

        [Fact]
        public async Task SairVoltaALogin()
        {
            using (var ambiente = new Ambiente())
            {
                var app = await ambiente.AbrirLogado();
                var menu = (MenuPage)((Xamarin.Forms.NavigationPage)app.MainPage).CurrentPage;

                ((MenuViewModel)menu.BindingContext).SairCommand.Execute(null);

                await Ambiente.Visivel<LoginPage>();
                // Logging out clears the stored login.
                Assert.Null(LoginServicos.Login().Login);
            }
        }
    }
}
