/*
 * Tests the settings screen and the data kept on the phone. It covers saving the form, filling the
 * form from the server's defaults, the menu's refresh that fills the local tables from the server,
 * and transactions on the repository. Server-down cases point the stored address at
 * EnderecoParado, where nothing listens. They then wait on the count of alerts, which each
 * Ambiente starts at zero.
 */
using QuaneTo.Banco;
using QuaneTo.Model;
using QuaneTo.Servicos;
using QuaneTo.View;
using QuaneTo.ViewModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xunit;

namespace QuaneTo.Tests
{
    public class ConfigTests
    {
        /// <summary>
        /// The settings screen opens from the login screen, so these tests start the app without
        /// logging in.
        /// </summary>
        static async Task<ConfigViewModel> AbrirConfig()
        {
            (await Ambiente.Contexto<LoginViewModel>()).AcessarConfigCommand.Execute(null);
            return await Ambiente.Contexto<ConfigViewModel>();
        }

        [Fact]
        public async Task SalvarGuardaOFormularioEVolta()
        {
            using (var ambiente = new Ambiente())
            {
                ambiente.Abrir();
                var config = await AbrirConfig();
                config.Config.Endereco = "http://localhost:1234";
                config.Config.ComandaVariavel = true;
                config.Config.MesaFixa = false;

                // Saving stores the edited form and returns to the login screen with an alert.
                config.GoActionSalvarCommand.Execute(null);

                await Ambiente.Esperar(() => Plataforma.Plataforma.PaginaVisivel is LoginPage);
                var salva = ConfigServicos.Configuracoes();
                Assert.Equal("http://localhost:1234", salva.Endereco);
                Assert.True(salva.ComandaVariavel);
                Assert.False(salva.MesaFixa);
                Assert.Contains("Configurações: Configurações salvas.", Plataforma.Plataforma.Alertas);
            }
        }

        [Fact]
        public async Task ConfigDefaultVemDoServidorOuAvisa()
        {
            using (var ambiente = new Ambiente())
            {
                ambiente.Abrir();

                // Server up: the form takes the server's settings and keeps the stored address.
                var config = await AbrirConfig();
                // Loading the defaults is awaited through VisualizaMesas, which the server's
                // settings turn on; the address stays the stored one.
                config.GoActionDefaultConfigCommand.Execute(null);
                await Ambiente.Esperar(() => config.Config.VisualizaMesas);
                Assert.Equal(ambiente.Endereco, config.Config.Endereco);
                Assert.False(config.IsRunning);

                // Server down: an alert, and the form as it was.
                ambiente.ApontarPara(ambiente.EnderecoParado);
                // The form is changed before the failing load, so the checks below show it was
                // neither replaced nor reset.
                config.Config.ComandaVariavel = true;
                var formulario = config.Config;
                config.GoActionDefaultConfigCommand.Execute(null);
                await Ambiente.Esperar(() => Plataforma.Plataforma.Alertas.Count == 1);
                Assert.Equal("Configurações: Não foi possível conectar ao servidor.", Plataforma.Plataforma.Alertas[0]);
                Assert.Same(formulario, config.Config);
                Assert.True(config.Config.ComandaVariavel);
            }
        }

        [Fact]
        public async Task AtualizarDadosEnchemOBancoOuAvisam()
        {
            using (var ambiente = new Ambiente())
            {
                var app = await ambiente.AbrirLogado();
                var menu = (MenuViewModel)((NavigationPage)app.MainPage).CurrentPage.BindingContext;

                // A refresh against the stopped address stores nothing, which the empty table list
                // below shows.
                ambiente.ApontarPara(ambiente.EnderecoParado);
                menu.AcessarAtualizaDadosCommand.Execute(null);
                await Ambiente.Esperar(() => Plataforma.Plataforma.Alertas.Count == 1);
                Assert.StartsWith("Atualizar dados: Não foi possível", Plataforma.Plataforma.Alertas[0]);
                Assert.Empty(new MesaServicos().ConsultarVarios());

                ambiente.ApontarPara(ambiente.Endereco);
                // The second refresh, on the running server, raises the second alert.
                menu.AcessarAtualizaDadosCommand.Execute(null);
                await Ambiente.Esperar(() => Plataforma.Plataforma.Alertas.Count == 2);
                Assert.Equal("Atualizar dados: Dados atualizados.", Plataforma.Plataforma.Alertas[1]);

                // Every kind of data is now stored locally, in the order and numbers the server
                // sends, users included, so maria can log in.
                Assert.Equal(new[] { "Lanches", "Bebidas", "Porções" }, new GrupoServicos().ConsultarVarios().Select(x => x.Nome));
                Assert.Equal(6, new ProdutoServicos().ConsultarVarios().Count);
                Assert.Equal(6, new MesaServicos().ConsultarVarios().Count);
                Assert.Equal(3, new ObservacaoLctoServicos().ConsultarVarios().Count);
                Assert.Equal(3, new ProdutosComposicaoServicos().ConsultarVarios(x => x.produtoPai == "10" && x.tipoProdComposicao == "S").Count);
                Assert.NotNull(new UsuarioServicos().ConsultarPorLoginSenha(new Usuario { Login = "maria", Senha = "456" }));
                // The refresh also turns VisualizaMesas on, keeps the address and stamps the time
                // of the refresh.
                var config = ConfigServicos.Configuracoes();
                Assert.True(config.VisualizaMesas);
                Assert.Equal(ambiente.Endereco, config.Endereco);
                Assert.NotEqual(default, config.DtHrUltAtualizacao);
            }
        }

        /// <summary>
        /// Runs on a fresh database without opening the app, so the group table starts empty.
        /// </summary>
        [Fact]
        public void TransacaoDesfeitaOuConfirmadaNoBanco()
        {
            using (new Ambiente())
            {
                var repositorio = new Repositorio<Grupo>();
                repositorio.IniciarTransacao();
                repositorio.Save(new Grupo { Nome = "Sobremesas" });
                // Rollback drops the saved group.
                repositorio.RollbackTransacao();
                Assert.Empty(repositorio.ConsultarVarios());

                repositorio.IniciarTransacao();
                repositorio.Save(new Grupo { Nome = "Sobremesas" });
                // Commit keeps exactly one group.
                repositorio.CommitTransacao();
                Assert.Equal("Sobremesas", repositorio.ConsultarVarios().Single().Nome);
            }
        }
    }
}
