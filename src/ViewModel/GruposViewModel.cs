/*
 * Starts an order from the product groups for a given table, tab and people count. Picking a group
 * pushes its product page and passes those three values on. A typed product code skips the groups
 * and opens a new cart item directly. The cart work uses the _carrinhoServicos inherited from
 * IconesToolBarViewModel.
 */
using QuaneTo.Model;
using QuaneTo.Servicos;
using QuaneTo.View;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace QuaneTo.ViewModel
{
    /// <summary>
    /// The product groups of a table and tab; a chosen group opens its products, and a product
    /// code typed for a quick sale opens that product as a new cart item.
    /// </summary>
    public class GruposViewModel : IconesToolBarViewModel
    {
        #region Variaveis
        /// <summary>
        /// Table, tab and people count are stored only to be passed to the next pages and to
        /// IniciaCarrinho.
        /// </summary>
        private readonly int _mesa;
        private readonly double _comanda;
        private readonly int _nropessoas;
        private readonly ProdutoServicos _produtoServicos;
        #endregion

        #region Propertys
        private List<Grupo> _grupos;
        public List<Grupo> Grupos
        {
            get => _grupos;
            set
            {
                _grupos = value;
                onpropertyChanged("Grupos");
            }
        }

        private Grupo _selectedItemGrupos;
        public Grupo SelectedItemGrupos
        {
            get => _selectedItemGrupos;
            set
            {
                _selectedItemGrupos = value;
                onpropertyChanged("SelectedItemGrupos");
                // Setting a selection is what navigates, so a tap on a group opens its products
                // without a separate command.
                GoActionProdutos(value);
            }
        }

        private string _codProduto;
        public string CodProduto
        {
            get => _codProduto;
            set
            {
                _codProduto = value;
                onpropertyChanged("CodProduto");
            }
        }

        private string _mensagem;
        public string Mensagem
        {
            get => _mensagem;
            set
            {
                _mensagem = value;
                onpropertyChanged("Mensagem");
            }
        }

        public Command VendaRapidoCommand { get; set; }
        #endregion

        public GruposViewModel(int mesa, double comanda, int nropessoas)
        {
            _mesa = mesa;
            _comanda = comanda;
            _nropessoas = nropessoas;
            _produtoServicos = new ProdutoServicos();

            VendaRapidoCommand = new Command(VendaRapido);

            // Groups are read once, when the view model is built.
            Grupos = new GrupoServicos().ConsultarVarios();
        }

        #region Methods
        private void GoActionProdutos(Grupo value)
        {
            if (value != null)
            {
                // Clearing the choice re-enters the setter with null, which is ignored above.
                SelectedItemGrupos = null;

                Application.Current.MainPage.Navigation.PushAsync(new ProdutosPage(value, _mesa, _comanda, _nropessoas));
            }
        }

        private void VendaRapido()
        {
            if (string.IsNullOrEmpty(CodProduto))
            {
                Mensagem = "Informe o código do produto.";
                return;
            }

            // The code must match Codigo exactly, and when several products match, the first is
            // used.
            var produto = _produtoServicos.ConsultarVarios(x => x.Codigo == CodProduto).FirstOrDefault();
            if (produto == null)
            {
                Mensagem = "Produto " + CodProduto + " não encontrado.";
                return;
            }

            // Message and code are cleared before navigating, so the field is empty when the user
            // comes back.
            Mensagem = "";
            CodProduto = "";

            // The same calls as ProdutosViewModel makes for a chosen product.
            _carrinhoServicos.IniciaCarrinho(null, _comanda, _mesa, _nropessoas);
            // The cart is set up before any unfinished item is cleared, and both happen before
            // IniciarItem makes the new item.
            _carrinhoServicos.LimparItensAbertos();

            Application.Current.MainPage.Navigation.PushAsync(new ItemDetalhePage(_carrinhoServicos.IniciarItem(produto)));
        }
        #endregion
    }
}
