/*
 * Tests the screens around tables and tabs. They cover a table's summary, the table grid refreshed
 * from the server, the entry screen as the settings shape it, and filling a field from a scanned
 * QR code. They also cover moving a line to another table and the toolbar icons for pending and
 * open carts. Orders from other phones are posted straight to the server with EnviarAoServidor.
 * The server stores each GUID once and marks a table with lines as occupied.
 */
using DLToolkit.Forms.Controls;
using QuaneTo.Banco;
using QuaneTo.Model;
using QuaneTo.Servicos;
using QuaneTo.View;
using QuaneTo.ViewModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xunit;
using ZXing.Net.Mobile.Forms;

namespace QuaneTo.Tests
{
    public class MesasTests
    {
        /// <summary>
        /// Three lines for table 3, each with its own GUID; the soft drink is cancelled, which the
        /// summary's total leaves out.
        /// </summary>
        const string PedidosMesa3 = "[" +
            "{\"Mesa\":3,\"CodProduto\":\"10\",\"NomeProduto\":\"X-Burguer\",\"Quant\":2,\"Preco\":18,\"Cancelado\":\"N\",\"GUID\":\"g1\"}," +
            "{\"Mesa\":3,\"CodProduto\":\"20\",\"NomeProduto\":\"Refrigerante Lata\",\"Quant\":1,\"Preco\":6,\"Cancelado\":\"S\",\"GUID\":\"g2\"}," +
            "{\"Mesa\":3,\"CodProduto\":\"21\",\"NomeProduto\":\"Suco de Laranja\",\"Quant\":1,\"Preco\":8.5,\"Cancelado\":\"N\",\"GUID\":\"g3\"}]";

        [Fact]
        public async Task ResumoListaAsLinhasEOTotalDasNaoCanceladas()
        {
            using (var ambiente = new Ambiente())
            {
                await ambiente.EnviarAoServidor(PedidosMesa3);
                await ambiente.AbrirLogado();

                // The view model starts loading without any command; the test waits for that load
                // to end.
                var resumo = new ResumoMesaViewModel(3, 0);

                await Ambiente.Esperar(() => !resumo.IsRunning && resumo.MesaResumo != null);
                // The cancelled line is still listed, in the order the server stored it.
                Assert.Equal(new[] { "X-Burguer", "Refrigerante Lata", "Suco de Laranja" }, resumo.MesaResumo.Select(x => x.ProdutoNome));
                // 2 × 18 + 1 × 8.5 = 44.5; the cancelled 1 × 6 is not counted.
                Assert.Equal(44.5m, resumo.TotalResumo);
                Assert.Equal("Mesa 3 | Comanda 0", resumo.MesaComanda);
            }
        }

        [Fact]
        public async Task MesasAtualizadasDoServidorEToqueAbreAEntrada()
        {
            using (var ambiente = new Ambiente())
            {
                await ambiente.EnviarAoServidor(PedidosMesa3);
                // With tables on, the grid is the first screen after login; table 7 is stored
                // locally before the refresh.
                ambiente.Configurar(new Config { Endereco = ambiente.Endereco, VisualizaMesas = true });
                new Repositorio<Mesa>().Save(new Mesa { Codigo = 7, Nome = "Mesa 07" });
                await ambiente.AbrirLogado();
                var pagina = await Ambiente.Visivel<MesasPage>();
                var mesas = (MesasViewModel)pagina.BindingContext;
                var grade = Ambiente.Procurar<FlowListView>(pagina);

                // A stored table with no status shows as free.
                var linha = ((ITemplatedItemsView<Cell>)grade).TemplatedItems[0];
                // Table 7 has no Status, and its row shows the free-table image.
                Assert.Equal("mesalivre.png", ((FileImageSource)Ambiente.Procurar<Image>(((ViewCell)linha).View).Source).File);

                mesas.GoActionAtualizarCommand.Execute(null);

                // After the refresh the list holds the server's six tables: table 3 comes back as
                // A because the server has lines for it, and table 4 as L, as served.
                await Ambiente.Esperar(() => mesas.Mesas.Count == 6 && !mesas.IsRunning);
                Assert.Equal("A", mesas.Mesas.Single(x => x.Codigo == 3).Status);
                Assert.Equal("L", mesas.Mesas.Single(x => x.Codigo == 4).Status);

                // The grid lays its items out in rows, so the six tables make 2 entries in its
                // source.
                Assert.Equal(2, grade.ItemsSource.Cast<object>().Count());
                // Tapping table 4 opens the entry screen with its number in the first field.
                grade.FlowItemTappedCommand.Execute(mesas.Mesas.Single(x => x.Codigo == 4));

                await Ambiente.Visivel<MesaComandaPage>();
                Assert.Equal("4", (await Ambiente.Contexto<MesaComandaViewModel>()).Campo1);

                // Server down: an alert, and the stored tables stay.
                ambiente.ApontarPara(ambiente.EnderecoParado);
                mesas.GoActionAtualizarCommand.Execute(null);
                await Ambiente.Esperar(() => Plataforma.Plataforma.Alertas.Count == 1 && !mesas.IsRunning);
                Assert.Equal(6, mesas.Mesas.Count);
            }
        }

        /// <summary>
        /// Each case is one settings combination and what it shows: the first field's placeholder,
        /// whether the second field shows, and the table and tab numbers the cart gets from
        /// entering 12 and, when shown, 34. With MesaFixa off the single field is the tab, so 12
        /// becomes Comanda 12 and Mesa 0.
        /// </summary>
        [Theory]
        [InlineData(true, false, false, "Mesa", false, 12, 0)]
        [InlineData(true, true, false, "Mesa", true, 12, 34)]
        [InlineData(true, false, true, "Mesa Vinculada", true, 12, 34)]
        [InlineData(false, false, false, "Comanda", false, 0, 12)]
        public async Task EntradaSegueAConfig(bool mesaFixa, bool comandaVariavel, bool mesaVinculada, string placeHolder1, bool campo2Visivel, int mesa, int comanda)
        {
            using (var ambiente = new Ambiente())
            {
                ambiente.Configurar(new Config { Endereco = ambiente.Endereco, MesaFixa = mesaFixa, ComandaVariavel = comandaVariavel, MesaVinculada = mesaVinculada });
                await ambiente.AbrirLogado();
                var entrada = await Ambiente.Contexto<MesaComandaViewModel>();
                Assert.Equal(placeHolder1, entrada.PlaceHolderCampo1);
                Assert.True(entrada.Campo1Visible);
                Assert.Equal(campo2Visivel, entrada.Campo2Visible);

                // An empty shown field stops both buttons.
                entrada.AcessarContinuarCommand.Execute(null);
                // The message names the field by its placeholder, for example Mesa Vinculada.
                Assert.Equal("Informe um número válido em " + placeHolder1 + ".", entrada.Mensagem);
                entrada.AcessarResumoCommand.Execute(null);
                // The summary button is refused too, so the entry screen stays.
                await Ambiente.Visivel<MesaComandaPage>();

                entrada.Campo1 = "12";
                // A non-numeric second field is refused with its own message before 34 is entered.
                entrada.Campo2 = campo2Visivel ? "x" : null;
                if (campo2Visivel)
                {
                    entrada.AcessarContinuarCommand.Execute(null);
                    Assert.Equal("Informe um número válido em Comanda.", entrada.Mensagem);
                    entrada.Campo2 = "34";
                }
                // Decreasing people reads 1, and the increase then makes it 2, the count the cart
                // carries.
                entrada.DiminuirNroPessoasCommand.Execute(null);
                Assert.Equal(1, entrada.NPessoas);
                entrada.AumentarNroPessoasCommand.Execute(null);

                entrada.AcessarResumoCommand.Execute(null);
                // The summary's header shows this case's numbers, for example Mesa 12 | Comanda
                // 34.
                Assert.Equal("Mesa " + mesa + " | Comanda " + comanda, (await Ambiente.Contexto<ResumoMesaViewModel>()).MesaComanda);
                await Application.Current.MainPage.Navigation.PopAsync();

                // Continuar reaches the groups; a quick sale there opens the cart with these numbers.
                entrada.AcessarContinuarCommand.Execute(null);
                var grupos = await Ambiente.Contexto<GruposViewModel>();
                grupos.CodProduto = "20";
                // A quick sale by code opens the item detail and starts an open cart holding these
                // numbers.
                grupos.VendaRapidoCommand.Execute(null);
                await Ambiente.Visivel<ItemDetalhePage>();
                // Finalizado == false picks the open cart.
                var carrinho = new CarrinhoServicos().BuscarCarrinho(x => x.Finalizado == false);
                Assert.Equal(mesa, carrinho.Mesa);
                Assert.Equal(comanda, carrinho.Comanda);
                Assert.Equal(2, carrinho.NroPessoas);
            }
        }

        [Fact]
        public async Task CodigoQrLidoPreencheOCampo()
        {
            using (var ambiente = new Ambiente())
            {
                await ambiente.AbrirLogado();
                var entrada = await Ambiente.Contexto<MesaComandaViewModel>();

                entrada.AcessarCapturaCodBarrasCommand.Execute(null);
                var leitor = await Ambiente.Visivel<ZXingScannerPage>();

                const int lado = 200;
                // Encodes 27 as a 200 × 200 QR matrix, which is then turned into the grey frame
                // that the scanner page decodes.
                var matriz = new ZXing.QrCode.QRCodeWriter().encode("27", ZXing.BarcodeFormat.QR_CODE, lado, lado);
                var cinza = new byte[lado * lado];
                // Row-major Gray8 bytes: pixel (x, y) is at y × 200 + x, with dark modules as 0
                // and light ones as 255; the matrix is indexed [x, y].
                for (var y = 0; y < lado; y++)
                    for (var x = 0; x < lado; x++)
                        cinza[y * lado + x] = matriz[x, y] ? (byte)0 : (byte)255;
                // Decoding raises OnScanResult, and the app then returns to the entry screen with
                // 27 in the first field.
                leitor.ProcessFrame(cinza, lado, lado);

                await Ambiente.Esperar(() => Plataforma.Plataforma.PaginaVisivel is MesaComandaPage);
                Assert.Equal("27", entrada.Campo1);
            }
        }

        [Fact]
        public async Task TransferenciaMoveALinhaParaOutraMesa()
        {
            using (var ambiente = new Ambiente())
            {
                await ambiente.EnviarAoServidor(PedidosMesa3);
                await ambiente.AbrirLogado();
                var entrada = await Ambiente.Contexto<MesaComandaViewModel>();
                entrada.Campo1 = "3";
                entrada.AcessarResumoCommand.Execute(null);
                var resumo = await Ambiente.Contexto<ResumoMesaViewModel>();
                await Ambiente.Esperar(() => !resumo.IsRunning && resumo.MesaResumo != null);
                resumo.AcessarMesaComandaTransferenciaCommand.Execute(null);
                var transferencia = await Ambiente.Contexto<MesaComandaTransferenciaViewModel>();

                // An empty destination is refused before any line is looked at.
                transferencia.GoToActionEnviarCommand.Execute(null);
                Assert.Equal("Informe um número válido na mesa de destino.", transferencia.Mensagem);

                transferencia.Mesa = "5";
                foreach (var linha in resumo.MesaResumo)
                    linha.IsChecked = false;
                // With a destination but nothing checked, the send is refused again.
                transferencia.GoToActionEnviarCommand.Execute(null);
                Assert.Equal("Nenhum item selecionado para transferir.", transferencia.Mensagem);

                // Only the checked line that is not cancelled moves.
                resumo.MesaResumo[0].IsChecked = true;
                // Checks X-Burguer and the cancelled soft drink.
                resumo.MesaResumo[1].IsChecked = true;
                transferencia.GoToActionEnviarCommand.Execute(null);
                await Ambiente.Esperar(() => Plataforma.Plataforma.PaginaVisivel is MesaComandaPage);
                Assert.Equal("Transferência: Transferência realizada.", Plataforma.Plataforma.Alertas.Single());

                var servico = new ResumoMesaServicos();
                // Table 5 now holds X-Burguer; table 3 keeps the other two lines, the cancelled
                // one included.
                Assert.Equal(new[] { "X-Burguer" }, (await servico.CarregarResumoMesaAsync(5, 0)).Select(x => x.ProdutoNome));
                Assert.Equal(new[] { "Refrigerante Lata", "Suco de Laranja" }, (await servico.CarregarResumoMesaAsync(3, 0)).Select(x => x.ProdutoNome));

                // The same line again: table 3 no longer holds it, so the server refuses.
                var denovo = new MesaComandaTransferenciaViewModel(3, 0, resumo.MesaResumo.Take(1).ToList()) { Mesa = "6" };
                // The server looks the line up by its item number on table 3 and finds none, since
                // the line moved to 5. It answers NotFound, and the view model shows the message.
                denovo.GoToActionEnviarCommand.Execute(null);
                await Ambiente.Esperar(() => denovo.Mensagem != null);
                Assert.StartsWith("Não foi possível transferir o item X-Burguer", denovo.Mensagem);
            }
        }

        /// <summary>
        /// The entry screen's icons follow the data: none at first, the cart icon once an item is
        /// finished into the open cart, and the alert icon once that cart is pending.
        /// </summary>
        [Fact]
        public async Task IconesSeguemPendentesECarrinhoAberto()
        {
            using (var ambiente = new Ambiente())
            {
                await ambiente.AbrirLogado();
                var entrada = await Ambiente.Contexto<MesaComandaViewModel>();
                Assert.Null(entrada.ImagemAlerta);
                Assert.Null(entrada.ImagemCarrinho);
                entrada.GoActionCarrinhoCommand.Execute(null);
                Assert.Equal("Carrinho: O carrinho está vazio.", Plataforma.Plataforma.Alertas.Single());

                var servicos = new CarrinhoServicos();
                var produto = new ProdutoServicos().ConsultarVarios(x => x.Codigo == "20").Single();
                var carrinho = servicos.IniciaCarrinho(null, 0, 8, 1);
                // An item started but not finished does not yet show the cart icon.
                servicos.IniciarItem(produto);
                entrada.AtualizaIcoToolBarItemCommand.Execute(null);
                Assert.Null(entrada.ImagemCarrinho);

                // Finishing the item turns the cart icon on after the refresh command.
                servicos.FinalizaItem(null, 1);
                entrada.AtualizaIcoToolBarItemCommand.Execute(null);
                Assert.Equal("carrinho.png", entrada.ImagemCarrinho);
                Assert.Null(entrada.ImagemAlerta);
                entrada.GoActionCarrinhoCommand.Execute(null);
                await Ambiente.Visivel<CarrinhoPage>();
                await Application.Current.MainPage.Navigation.PopAsync();

                // Back on the entry screen, its appearing refreshes the icons.
                servicos.FinalizarCarrinho(carrinho, carrinho.CarrinhoItem);
                // The finalized cart is pending, so after the trip to the pending list the alert
                // icon shows and the cart icon goes.
                entrada.GoActionPedidoPendenteCommand.Execute(null);
                await Ambiente.Visivel<PedidosPendentePage>();
                await Application.Current.MainPage.Navigation.PopAsync();
                Assert.Equal("alerta.png", entrada.ImagemAlerta);
                Assert.Null(entrada.ImagemCarrinho);
            }
        }
    }
}
