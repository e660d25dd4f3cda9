/*
 * Edits one cart item before it is finished into the cart. The quantity is kept only in this view
 * model until Confirmar hands it to FinalizaItem. Composition, extras and notes are edited on
 * their own pages, which receive the same CarrinhoItem. Cancelar calls LimparItensAbertos without
 * touching the quantity.
 */
using QuaneTo.Model;
using QuaneTo.Servicos;
using QuaneTo.View;
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace QuaneTo.ViewModel
{
    /// <summary>
    /// Detail of a cart item, new or already in the cart: quantity, ingredients, extras and
    /// notes; Confirmar finishes it into the cart and Cancelar drops an unfinished one.
    /// </summary>
    public class ItemDetalheViewModel : INotifyPropertyChanged
    {
        #region Variaveis
        private readonly CarrinhoItem _carrinhoItem;
        private readonly CarrinhoServicos _carrinhoServicos;
        #endregion

        #region Propertys
        public string ProdutoNome { get; set; }

        private int _quantidade;
        public int Quantidade
        {
            get => _quantidade;
            set
            {
                _quantidade = value;
                onpropertyChanged("Quantidade");
            }
        }

        public Command AumentarQuantidadeCommand { get; set; }
        public Command DiminuirQuantidadeCommand { get; set; }
        public Command GoToActionComposicaoCommand { get; set; }
        public Command GoToActionComposicaoExtraCommand { get; set; }
        public Command GoToActionObsCommand { get; set; }
        public Command GoToActionCancelarCommand { get; set; }
        public Command GoToActionConfirmarCommand { get; set; }
        #endregion

        public ItemDetalheViewModel(CarrinhoItem item)
        {
            _carrinhoItem = item;
            _carrinhoServicos = new CarrinhoServicos();

            ProdutoNome = item.NomeProduto;
            // The stored quantity is cast to int, so a fractional part is dropped; for example,
            // 2.5 shows as 2.
            Quantidade = (int)item.Quant;

            AumentarQuantidadeCommand = new Command(() => Quantidade++);
            // The quantity never goes below 1: from 1 it stays 1, and from 3 it becomes 2.
            DiminuirQuantidadeCommand = new Command(() => Quantidade = Quantidade > 1 ? Quantidade - 1 : 1);
            // Each page is pushed on top, so popping it returns here.
            GoToActionComposicaoCommand = new Command(() => Navegar(new ComposicaoItemPage(_carrinhoItem, "C")));
            // Extras are limited by the product's QuantComposicao, while the ingredients page gets
            // no limit here.
            GoToActionComposicaoExtraCommand = new Command(() => Navegar(new ComposicaoItemPage(_carrinhoItem, "S", _carrinhoItem.Produto.QuantComposicao)));
            GoToActionObsCommand = new Command(() => Navegar(new ObservacaoPage(_carrinhoItem)));
            GoToActionCancelarCommand = new Command(GoToActionCancelar);
            GoToActionConfirmarCommand = new Command(GoToActionConfirmar);
        }

        #region Methods
        private void Navegar(Page pagina)
        {
            Application.Current.MainPage.Navigation.PushAsync(pagina);
        }

        private void GoToActionCancelar()
        {
            // Quantidade changes made here are dropped, since FinalizaItem is not called.
            _carrinhoServicos.LimparItensAbertos();
            Application.Current.MainPage.Navigation.PopAsync();
        }

        private void GoToActionConfirmar()
        {
            // The edited quantity is written only now, together with finishing the item.
            _carrinhoServicos.FinalizaItem(_carrinhoItem, Quantidade);
            Application.Current.MainPage.Navigation.PopAsync();
        }
        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        private void onpropertyChanged(string PropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
        }
        #endregion
    }
}
