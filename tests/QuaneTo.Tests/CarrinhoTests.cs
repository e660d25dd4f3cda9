/*
 * Tests the cart. A cart is built through CarrinhoServicos as the item detail screen would leave
 * it. Its screen then changes quantities and confirms with the server reachable or not, and the
 * pending list resends or deletes carts that were not sent. Every test logs in first, which loads
 * the catalogue that MontarCarrinho looks products up in. Each test runs on its own Ambiente, so
 * the database and the server's orders start empty. Screens are reached by running a command and
 * then waiting for the visible page's view model.
 */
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
    public class CarrinhoTests
    {
        /// <summary>An open cart for table 8 with 2 x 20 (6.00) and 1 x 21 (8.50), as ItemDetalhe leaves it.</summary>
        static Carrinho MontarCarrinho()
        {
            var servicos = new CarrinhoServicos();
            var carrinho = servicos.IniciaCarrinho(null, 0, 8, 2);
            foreach (var (codigo, quantidade) in new[] { ("20", 2), ("21", 1) })
            {
                // Single throws unless the local catalogue holds exactly one product with this
                // code, so the catalogue must be loaded before this helper runs.
                var item = servicos.IniciarItem(new ProdutoServicos().ConsultarVarios(x => x.Codigo == codigo).Single());
                // With 6.00 and 8.50 as unit prices the cart totals 2 × 6.00 + 1 × 8.50 = 20.50,
                // the figure the tests check.
                servicos.FinalizaItem(item, quantidade);
            }
            return carrinho;
        }

        /// <summary>
        /// Opens the cart screen from the entry screen's cart button and waits until the cart's
        /// view model is on screen.
        /// </summary>
        static async Task<CarrinhoViewModel> AbrirCarrinho()
        {
            (await Ambiente.Contexto<MesaComandaViewModel>()).GoActionCarrinhoCommand.Execute(null);
            return await Ambiente.Contexto<CarrinhoViewModel>();
        }

        static Carrinho Pendente(int mesa)
        {
            var carrinho = MontarCarrinho();
            carrinho.Mesa = mesa;
            // Finalizing without sending leaves the cart in the pending list; setting Mesa first
            // lets two pending carts be told apart.
            new CarrinhoServicos().FinalizarCarrinho(carrinho, carrinho.CarrinhoItem);
            return carrinho;
        }

        [Fact]
        public async Task MaisMenosERetiradaMudamOsTotais()
        {
            using (var ambiente = new Ambiente())
            {
                await ambiente.AbrirLogado();
                // Built before the cart screen opens, which then shows table 8 and 20.50.
                MontarCarrinho();
                var carrinho = await AbrirCarrinho();
                Assert.Equal("Mesa 8 | Comanda 0", carrinho.MesaComanda);
                Assert.Equal(20.50m, carrinho.TotalCarrinho);
                var refrigerante = carrinho.CarrinhoItens.Single(x => x.CodProduto == "20");
                var suco = carrinho.CarrinhoItens.Single(x => x.CodProduto == "21");

                // The soft drink goes from 2 to 3: 3 × 6.00 = 18 for the line and 18 + 8.50 =
                // 26.50 for the cart.
                carrinho.AumentarQuantidadeCommand.Execute(refrigerante);
                Assert.Equal(18m, refrigerante.Total);
                Assert.Equal(26.50m, carrinho.TotalCarrinho);

                // The juice, at quantity 1, is removed rather than kept at 0, which leaves the
                // cart at 18.
                carrinho.DiminuirQuantidadeCommand.Execute(suco);
                Assert.Equal(new[] { "20" }, carrinho.CarrinhoItens.Select(x => x.CodProduto));
                Assert.Equal(18m, carrinho.TotalCarrinho);
                // Reads the database, not the screen, so the increase was stored.
                Assert.Equal(3, new CarrinhoServicos().BuscarCarrinhoItem(x => x.CodProduto == "20").Quant);

                // Editing a line opens its detail screen with the stored quantity; the pop returns
                // to the cart.
                carrinho.AlterarItemCommand.Execute(carrinho.CarrinhoItens[0]);
                Assert.Equal(3, (await Ambiente.Contexto<ItemDetalheViewModel>()).Quantidade);
                await Application.Current.MainPage.Navigation.PopAsync();

                // Taking all out leaves a cart that can't be confirmed; Cancelar deletes it.
                foreach (var vezes in Enumerable.Range(0, 3))
                    carrinho.DiminuirQuantidadeCommand.Execute(carrinho.CarrinhoItens[0]);
                Assert.Empty(carrinho.CarrinhoItens);
                Assert.Equal(0m, carrinho.TotalCarrinho);
                // Confirming an empty cart raises the alert awaited below.
                carrinho.GoToActionConfirmarCommand.Execute(null);
                await Ambiente.Esperar(() => Plataforma.Plataforma.Alertas.Contains("Carrinho: O carrinho está vazio."));
                carrinho.GoToActionCancelarCommand.Execute(null);
                await Ambiente.Visivel<MesaComandaPage>();
                Assert.Empty(new CarrinhoServicos().ConsultarVarios());
            }
        }

        /// <summary>
        /// Runs the same confirmation with the server listening and with the stored address pointed
        /// at a port where nothing listens.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task ConfirmarEnviaOuGuardaPendente(bool servidorNoAr)
        {
            using (var ambiente = new Ambiente())
            {
                await ambiente.AbrirLogado();
                MontarCarrinho();
                // An item left by the back button on its detail screen is not sent.
                new CarrinhoServicos().IniciarItem(new ProdutoServicos().ConsultarVarios(x => x.Codigo == "31").Single());
                var carrinho = await AbrirCarrinho();
                // The address is changed after the cart screen is open, so the failure comes at
                // the send.
                if (!servidorNoAr)
                    ambiente.ApontarPara(ambiente.EnderecoParado);

                carrinho.GoToActionConfirmarCommand.Execute(null);

                // Waits for exactly one alert and for the command to finish before checking where
                // it left the cart.
                await Ambiente.Esperar(() => Plataforma.Plataforma.Alertas.Count == 1 && !carrinho.IsRunning);
                await Ambiente.Visivel<MesaComandaPage>();
                var pendentes = new PedidosPendenteViewModel().PedidosPendente;
                if (servidorNoAr)
                {
                    Assert.Equal("Pedido: Pedido enviado.", Plataforma.Plataforma.Alertas[0]);
                    Assert.Empty(new CarrinhoServicos().ConsultarVarios());
                    // The server keeps the sent lines under table 8; product 31's unfinished item
                    // is not among them, and 12.00 + 8.50 = 20.50.
                    var resumo = await new ResumoMesaServicos().CarregarResumoMesaAsync(8, 0);
                    Assert.Equal(new[] { "Refrigerante Lata", "Suco de Laranja" }, resumo.Select(x => x.ProdutoNome));
                    Assert.Equal(20.50m, resumo.Sum(x => x.Total));
                }
                else
                {
                    Assert.Equal("Pedido: Não foi possível enviar o pedido: ele ficou em Pedidos Pendente.", Plataforma.Plataforma.Alertas[0]);
                    // The unsent cart stays whole in the pending list with its 20.50 total.
                    Assert.Equal(20.50m, Assert.Single(pendentes).Total);
                }
            }
        }

        [Fact]
        public async Task PendenteSaiQuandoOServidorVolta()
        {
            using (var ambiente = new Ambiente())
            {
                var app = await ambiente.AbrirLogado();
                // One pending cart for table 8, made without going through the server.
                Pendente(8);
                ((MenuViewModel)((NavigationPage)app.MainPage).CurrentPage.BindingContext).AcessarPedidosPendentesCommand.Execute(null);
                var pendentes = await Ambiente.Contexto<PedidosPendenteViewModel>();

                // Choosing the pending cart opens it on the cart screen.
                Ambiente.Escolher(Assert.Single(pendentes.PedidosPendente));
                Assert.Equal("Mesa 8 | Comanda 0", (await Ambiente.Contexto<CarrinhoViewModel>()).MesaComanda);
                await Application.Current.MainPage.Navigation.PopAsync();
                pendentes = await Ambiente.Contexto<PedidosPendenteViewModel>();

                // With the server unreachable, sending raises one alert and the cart stays
                // pending.
                ambiente.ApontarPara(ambiente.EnderecoParado);
                pendentes.GoToActionEnviarCommand.Execute(null);
                await Ambiente.Esperar(() => Plataforma.Plataforma.Alertas.Count == 1 && !pendentes.IsRunning);
                Assert.Single(pendentes.PedidosPendente);

                // Back on the running server, the cart leaves the list, no second alert appears
                // and table 8 holds both lines.
                ambiente.ApontarPara(ambiente.Endereco);
                pendentes.GoToActionEnviarCommand.Execute(null);
                await Ambiente.Esperar(() => pendentes.PedidosPendente.Count == 0 && !pendentes.IsRunning);
                Assert.Single(Plataforma.Plataforma.Alertas);
                Assert.Equal(2, (await new ResumoMesaServicos().CarregarResumoMesaAsync(8, 0)).Count);
            }
        }

        [Fact]
        public async Task ExcluirApagaSoOsMarcados()
        {
            using (var ambiente = new Ambiente())
            {
                await ambiente.AbrirLogado();
                Pendente(8);
                Pendente(9);
                var pendentes = new PedidosPendenteViewModel();
                // Leaves only table 8's cart checked for deletion.
                pendentes.PedidosPendente.Single(x => x.Mesa == 9).IsChecked = false;

                pendentes.GoToActionExcluirCommand.Execute(null);

                Assert.Equal(9, Assert.Single(pendentes.PedidosPendente).Mesa);
                // The two items left are table 9's; table 8's items went with their cart.
                Assert.Equal(2, new CarrinhoServicos().ConsultarItem().Count);
            }
        }
    }
}
