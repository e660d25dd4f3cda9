/*
 * Drives the ordering flow end to end through view models rather than taps. Each test creates an
 * Ambiente in a using block, logs in, enters table 3, and walks from groups to products to the
 * item detail and its composition or observation screens by executing commands. After each command
 * it awaits the next screen's view model or visible page. It then checks the cart item stored for
 * product code 10 through CarrinhoServicos. The helpers must run in this order, since each awaits
 * the context that the previous step's command leads to.
 */
using QuaneTo.Model;
using QuaneTo.Servicos;
using QuaneTo.View;
using QuaneTo.ViewModel;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace QuaneTo.Tests
{
    public class PedidoTests
    {
        /// <summary>Logs in and continues from the entry screen with table 3.</summary>
        public static async Task<GruposViewModel> AbrirGrupos(Ambiente ambiente)
        {
            await ambiente.AbrirLogado();
            var entrada = await Ambiente.Contexto<MesaComandaViewModel>();
            // The table number set here is what the later assertions read back as Carrinho.Mesa
            // equal to 3.
            entrada.Campo1 = "3";
            entrada.AcessarContinuarCommand.Execute(null);
            return await Ambiente.Contexto<GruposViewModel>();
        }

        /// <summary>Chooses X-Burguer from the Lanches group and returns its detail screen.</summary>
        static async Task<ItemDetalheViewModel> AbrirXBurguer(Ambiente ambiente)
        {
            var grupos = await AbrirGrupos(ambiente);
            Ambiente.Escolher(grupos.Grupos.Single(x => x.Nome == "Lanches"));
            // The group selection is expected to be cleared again once a group has been chosen.
            Assert.Null(grupos.SelectedItemGrupos);
            var produtos = await Ambiente.Contexto<ProdutosViewModel>();
            Ambiente.Escolher(produtos.Produtos.Single(x => x.Nome == "X-Burguer"));
            return await Ambiente.Contexto<ItemDetalheViewModel>();
        }

        /// <summary>
        /// Sets one checkbox on the composition screen in context; Single throws if no row, or more
        /// than one row, has that name, so a renamed ingredient fails the test here.
        /// </summary>
        static async Task Marcar(string nome, bool marcado)
        {
            (await Ambiente.Contexto<ComposicaoItemViewModel>()).Composicoes.Single(x => x.nomeProdComposicao == nome).IsChecked = marcado;
        }

        /// <summary>
        /// Reads the cart item for product code 10, which the quick-sale case shows is X-Burguer;
        /// it yields null once the unfinished item has been dropped, as the cancel test expects.
        /// </summary>
        static CarrinhoItem ItemAberto() => new CarrinhoServicos().BuscarCarrinhoItem(x => x.CodProduto == "10");

        [Fact]
        public async Task ProdutosDoGrupoBuscadosPorCodigoENomeSemAcento()
        {
            using (var ambiente = new Ambiente())
            {
                var grupos = await AbrirGrupos(ambiente);
                Ambiente.Escolher(grupos.Grupos.Single(x => x.Nome == "Porções"));
                var produtos = await Ambiente.Contexto<ProdutosViewModel>();
                Assert.Equal(new[] { "Batata Frita", "Porção de Calabresa" }, produtos.Produtos.Select(x => x.Nome));

                // The term "porcao" has no cedilla or tilde yet still matches "Porção de
                // Calabresa", so the filter is expected to ignore accents and case.
                produtos.SearchBar = "porcao";
                Assert.Equal(new[] { "Porção de Calabresa" }, produtos.Produtos.Select(x => x.Nome));
                // Neither shown name contains "30", so this term is expected to match Batata Frita
                // by its code.
                produtos.SearchBar = "30";
                Assert.Equal(new[] { "Batata Frita" }, produtos.Produtos.Select(x => x.Nome));
            }
        }

        /// <summary>
        /// Code 10 opens X-Burguer's detail; an unknown code and an empty code each set a message
        /// and leave the groups screen visible.
        /// </summary>
        [Theory]
        [InlineData("10", null)]
        [InlineData("99", "Produto 99 não encontrado.")]
        [InlineData("", "Informe o código do produto.")]
        public async Task VendaRapidaPorCodigo(string codigo, string mensagem)
        {
            using (var ambiente = new Ambiente())
            {
                var grupos = await AbrirGrupos(ambiente);
                grupos.CodProduto = codigo;

                grupos.VendaRapidoCommand.Execute(null);

                if (mensagem == null)
                {
                    var detalhe = await Ambiente.Contexto<ItemDetalheViewModel>();
                    Assert.Equal("X-Burguer", detalhe.ProdutoNome);
                    // The cart opened by the quick sale belongs to table 3, entered in
                    // AbrirGrupos.
                    Assert.Equal(3, ItemAberto().Carrinho.Mesa);

                    // Back on Grupos, its appearing shows the cart icon for the confirmed item.
                    detalhe.GoToActionConfirmarCommand.Execute(null);
                    await Ambiente.Visivel<GruposPage>();
                    Assert.Equal("carrinho.png", grupos.ImagemCarrinho);
                    grupos.GoActionCarrinhoCommand.Execute(null);
                    await Ambiente.Visivel<CarrinhoPage>();
                }
                else
                {
                    Assert.Equal(mensagem, grupos.Mensagem);
                    await Ambiente.Visivel<GruposPage>();
                }
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task ItemComIngredienteRetiradoEExtrasNoCarrinho(bool ingredientesDepois)
        {
            using (var ambiente = new Ambiente())
            {
                var detalhe = await AbrirXBurguer(ambiente);
                Func<Task> ingredientes = async () =>
                {
                    detalhe.GoToActionComposicaoCommand.Execute(null);
                    await Marcar("Queijo", false);
                    (await Ambiente.Contexto<ComposicaoItemViewModel>()).GoActionConfirmarCommand.Execute(null);
                };
                Func<Task> extras = async () =>
                {
                    detalhe.GoToActionComposicaoExtraCommand.Execute(null);
                    await Marcar("Bacon", true);
                    await Marcar("Ovo", true);
                    (await Ambiente.Contexto<ComposicaoItemViewModel>()).GoActionConfirmarCommand.Execute(null);
                };
                // The flag swaps which dialog runs first; Assert.Same checks that returning from
                // the first dialog restores the same detail view model, so choices kept there
                // carry into the second dialog.
                await (ingredientesDepois ? extras : ingredientes)();
                Assert.Same(detalhe, (await Ambiente.Contexto<ItemDetalheViewModel>()));
                await (ingredientesDepois ? ingredientes : extras)();

                // Decrementing from the starting quantity is expected to leave 1, so the quantity
                // does not drop below one; the two increments then give 3.
                detalhe.DiminuirQuantidadeCommand.Execute(null);
                Assert.Equal(1, detalhe.Quantidade);
                detalhe.AumentarQuantidadeCommand.Execute(null);
                detalhe.AumentarQuantidadeCommand.Execute(null);
                detalhe.GoToActionConfirmarCommand.Execute(null);

                await Ambiente.Visivel<ProdutosPage>();
                var item = ItemAberto();
                Assert.True(item.ItemFinalizado);
                // A removed ingredient is stored as an "S/" line and each extra as "C/name
                // quantity", with extras joined by Environment.NewLine in the order they were
                // marked.
                Assert.Equal("S/Queijo", item.ComposicaoPadrao);
                Assert.Equal("C/Bacon 1" + Environment.NewLine + "C/Ovo 1", item.ComposicaoExtra);
                // The bare price is 18, as the limit test shows, so Bacon and Ovo together add
                // 6.50 to reach 24.50; 24.50 × 3 = 73.50 for the item total and the cart total
                // alike.
                Assert.Equal(24.50m, item.Preco);
                Assert.Equal(3, item.Quant);
                Assert.Equal(73.50m, item.Total);
                Assert.Equal(73.50m, item.Carrinho.Total);
            }
        }

        [Fact]
        public async Task ExtrasAlemDoLimiteNaoSaoGuardados()
        {
            using (var ambiente = new Ambiente())
            {
                var detalhe = await AbrirXBurguer(ambiente);
                detalhe.GoToActionComposicaoExtraCommand.Execute(null);
                await Marcar("Bacon", true);
                await Marcar("Ovo", true);
                await Marcar("Cheddar", true);

                var extras = await Ambiente.Contexto<ComposicaoItemViewModel>();
                extras.GoActionConfirmarCommand.Execute(null);

                // Three extras exceed the limit of two, so confirming is refused: the message is
                // set, the composition page stays visible, and neither ComposicaoExtra nor Preco
                // changes.
                Assert.Equal("Escolha no máximo 2 itens.", extras.Mensagem);
                await Ambiente.Visivel<ComposicaoItemPage>();
                Assert.Null(ItemAberto().ComposicaoExtra);
                Assert.Equal(18m, ItemAberto().Preco);

                // Cancelar on the detail drops the unfinished item.
                extras.GoActionCancelarCommand.Execute(null);
                detalhe.GoToActionCancelarCommand.Execute(null);
                await Ambiente.Visivel<ProdutosPage>();
                Assert.Null(ItemAberto());
            }
        }

        [Fact]
        public async Task ObservacoesEscolhidasEDigitadasVaoParaObs()
        {
            using (var ambiente = new Ambiente())
            {
                var detalhe = await AbrirXBurguer(ambiente);
                detalhe.GoToActionObsCommand.Execute(null);
                var observacoes = await Ambiente.Contexto<ObservacaoViewModel>();
                observacoes.Observacoes.Single(x => x.Descricao == "Sem sal").IsChecked = true;
                observacoes.Observacoes.Single(x => x.Descricao == "Para viagem").IsChecked = true;
                observacoes.ObsDigitada = "bem gelado";

                // Checked observations come first in list order, then the typed text, joined with
                // Environment.NewLine; confirming returns to the item detail page.
                observacoes.GoActionConfirmarCommand.Execute(null);

                await Ambiente.Visivel<ItemDetalhePage>();
                Assert.Equal("Sem sal" + Environment.NewLine + "Para viagem" + Environment.NewLine + "bem gelado", ItemAberto().Obs);
            }
        }
    }
}
