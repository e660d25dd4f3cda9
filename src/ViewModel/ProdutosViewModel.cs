/*
 * Lists the products of one group, narrows that list as search text changes, and opens a detail
 * page for a chosen product, with a cart set up for the given table, comanda and head count. The
 * constructor loads the group's products sorted by name. Each edit of SearchBar, or each run of
 * SearchCommand, queries the product service again and rebuilds Produtos. Picking a product starts
 * the cart, clears its open items and pushes the detail page.
 */
using QuaneTo.Model;
using QuaneTo.Servicos;
using QuaneTo.View;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace QuaneTo.ViewModel
{
    public class ProdutosViewModel : INotifyPropertyChanged
    {
        #region variaveis

        /// <summary>
        /// Table, comanda and head-count values from the constructor, passed unchanged to the cart
        /// service each time it is started.
        /// </summary>
        private int _mesa;
        private double _comanda;
        private int _nropessoas;        

        #endregion


        #region propertys

        private string _searchBar;
        public string SearchBar
        {
            get { return _searchBar; }
            set
            {
                _searchBar = value;
                onpropertyChanged("SearchBar");

                // Every assignment reruns the search at once, so each keystroke bound to this
                // property queries the product service again.
                SearchProduto();
            }
        }

        private Grupo _grupo;
        private CarrinhoServicos _CarrinhoServicos;
        private ProdutoServicos _ProdutoServicos;

        private Produto _selectedItemProdutos;
        public Produto SelectedItemProdutos
        {
            get => _selectedItemProdutos;
            set
            {
                _selectedItemProdutos = value;
                onpropertyChanged("SelectedItemProdutos");
                // GoActionProdutosDetalhe sets this property back to null, which runs this setter
                // again with null; its null check ends that second pass without navigating.
                GoActionProdutosDetalhe(value);
            }
        }

        public Command SearchCommand { get; set; }

        private List<Produto> _produtos;
        public List<Produto> Produtos
        {
            get => _produtos;
            set
            {
                _produtos = value;
                onpropertyChanged("Produtos");
            }
        }

        #endregion 

        private void IniciaCarrinho()
        {
            _CarrinhoServicos.IniciaCarrinho(null, this._comanda, this._mesa, _nropessoas);
        }

        private void GoActionProdutosDetalhe(Produto value)
        {
            if (value != null)
            {
                // The cart is started for this table and comanda, and its open items are cleared,
                // before the detail page is given an item from it.
                _CarrinhoServicos.IniciaCarrinho(null, this._comanda, this._mesa, _nropessoas);
                _CarrinhoServicos.LimparItensAbertos();

                // Resetting the selection lets the same product be chosen again later.
                SelectedItemProdutos = null;

                // The push is not awaited, so the method returns while navigation is still in
                // progress.
                Application.Current.MainPage.Navigation.PushAsync(new ItemDetalhePage(_CarrinhoServicos.IniciarItem(value)));
            }
        }

        public ProdutosViewModel(Grupo grupo, int mesa, double comanda, int nropessoas)
        {
            _mesa = mesa;
            _comanda = comanda;
            _nropessoas = nropessoas;

            this._grupo = grupo;

            SearchCommand = new Command(SearchProduto);

            _ProdutoServicos = new ProdutoServicos();
            _CarrinhoServicos = new CarrinhoServicos();

            // Keeps only products whose GrupoNome equals the group's Nome, sorted by Nome.
            Produtos = _ProdutoServicos.ConsultarVarios(x => x.GrupoNome == _grupo.Nome).OrderBy(x => x.Nome).ToList();
        }

        private void SearchProduto()
        {
            // Non-empty text keeps products whose Codigo contains it exactly as typed, or whose
            // Nome contains it once Utils.RemoverAcentos is applied to both. Null or empty text
            // restores the full group list.
            if (!String.IsNullOrEmpty(SearchBar))
                Produtos = _ProdutoServicos.ConsultarVarios(x => x.GrupoNome == _grupo.Nome).OrderBy(x => x.Nome).ToList()
                    .Where(y => y.Codigo.Contains(SearchBar) || Utils.RemoverAcentos(y.Nome).Contains(Utils.RemoverAcentos(SearchBar))).ToList();

            else
                Produtos = _ProdutoServicos.ConsultarVarios(x => x.GrupoNome == _grupo.Nome).OrderBy(x => x.Nome).ToList();
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        private void onpropertyChanged(string PropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
        }
        #endregion

    }
}
