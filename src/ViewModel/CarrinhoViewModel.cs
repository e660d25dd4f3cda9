/*
 * Shows the finished items of one cart and lets the user change quantities, edit, discard or send
 * it. Each quantity change is written through CarrinhoServicos, and then AtualizaCarrinhoItem
 * rebuilds the shown list and total from the cart. The screen therefore reflects the stored items.
 * Confirmar clears unfinished items, finishes the cart and tries to send it through EnvioServicos.
 * It then tells the user whether the cart went out or stayed pending, judged by whether the cart
 * can still be found.
 */
using QuaneTo.Model;
using QuaneTo.Servicos;
using QuaneTo.View;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace QuaneTo.ViewModel
{
    /// <summary>
    /// The cart, the open one or one passed in (a pending order): its finished items with + / - /
    /// edit, the total, Cancelar (delete it) and Confirmar (finish and send, or keep pending).
    /// </summary>
    public class CarrinhoViewModel : INotifyPropertyChanged
    {
        #region Variaveis
        private readonly Carrinho _carrinho;
        private readonly CarrinhoServicos _carrinhoServicos;
        private readonly EnvioServicos _envioServicos;
        #endregion

        #region Propertys
        private bool _isRunning;
        public bool IsRunning
        {
            get => _isRunning;
            set
            {
                _isRunning = value;
                onpropertyChanged("IsRunning");
            }
        }

        public string MesaComanda { get; set; }

        private List<CarrinhoItem> _carrinhoItens;
        public List<CarrinhoItem> CarrinhoItens
        {
            get => _carrinhoItens;
            set
            {
                _carrinhoItens = value;
                onpropertyChanged("CarrinhoItens");
            }
        }

        private decimal _totalCarrinho;
        public decimal TotalCarrinho
        {
            get => _totalCarrinho;
            set
            {
                _totalCarrinho = value;
                onpropertyChanged("TotalCarrinho");
            }
        }

        public Command AtualizaCarrinhoItemCommand { get; set; }
        public Command AumentarQuantidadeCommand { get; set; }
        public Command DiminuirQuantidadeCommand { get; set; }
        public Command AlterarItemCommand { get; set; }
        public Command GoToActionCancelarCommand { get; set; }
        public Command GoToActionConfirmarCommand { get; set; }
        #endregion

        public CarrinhoViewModel() : this(null)
        {
        }

        public CarrinhoViewModel(Carrinho carrinho)
        {
            _carrinhoServicos = new CarrinhoServicos();
            _envioServicos = new EnvioServicos();
            // With no cart passed in, the one not yet finished is looked up, so the parameterless
            // constructor works on the open cart.
            _carrinho = carrinho ?? _carrinhoServicos.BuscarCarrinho(x => x.Finalizado == false);

            // Written as ResumoMesaViewModel writes it.
            MesaComanda = "Mesa " + _carrinho.Mesa + " | Comanda " + _carrinho.Comanda;

            AtualizaCarrinhoItemCommand = new Command(AtualizaCarrinhoItem);
            AumentarQuantidadeCommand = new Command<CarrinhoItem>(AumentarQuantidade);
            DiminuirQuantidadeCommand = new Command<CarrinhoItem>(DiminuirQuantidade);
            // Opens the item's detail page; this command does not re-read the list, which
            // AtualizaCarrinhoItemCommand does when invoked.
            AlterarItemCommand = new Command<CarrinhoItem>(item => Application.Current.MainPage.Navigation.PushAsync(new ItemDetalhePage(item)));
            GoToActionCancelarCommand = new Command(GoToActionCancelar);
            GoToActionConfirmarCommand = new Command(GoToActionConfirmar);

            AtualizaCarrinhoItem();
        }

        #region Methods
        private void AtualizaCarrinhoItem()
        {
            // Items still being edited (ItemFinalizado false) are left out, so neither the list
            // nor the total counts them.
            CarrinhoItens = _carrinho.CarrinhoItem.Where(x => x.ItemFinalizado).ToList();
            // The total comes from TotalizaCarrinho given the shown list, which keeps it in step
            // with what the user sees.
            TotalCarrinho = _carrinhoServicos.TotalizaCarrinho(_carrinho, CarrinhoItens).Total;
        }

        private void AumentarQuantidade(CarrinhoItem item)
        {
            // The item is changed in memory first, then saved, then the list and total are
            // rebuilt; e.g. Quant 2 becomes 3 before AtualizarCarrinhoItem stores it.
            item.Quant++;
            _carrinhoServicos.AtualizarCarrinhoItem(item);
            AtualizaCarrinhoItem();
        }

        private void DiminuirQuantidade(CarrinhoItem item)
        {
            // Taking one from a single unit takes the item out of the cart.
            if (item.Quant <= 1)
            {
                // For example, Quant 1 here deletes the row instead of storing 0, while Quant 3
                // goes to 2 in the else branch.
                _carrinhoServicos.ExcluirItem(item);
            }
            else
            {
                item.Quant--;
                _carrinhoServicos.AtualizarCarrinhoItem(item);
            }
            AtualizaCarrinhoItem();
        }

        private void GoToActionCancelar()
        {
            // Deletes the cart through ExcluirCarrinhoCompleto, then returns to the root page of
            // the navigation stack.
            _carrinhoServicos.ExcluirCarrinhoCompleto(_carrinho);
            Application.Current.MainPage.Navigation.PopToRootAsync();
        }

        private async void GoToActionConfirmar()
        {
            // CarrinhoItens holds only finished items, so a cart with only unfinished ones counts
            // as empty here.
            if (CarrinhoItens.Count == 0)
            {
                await Application.Current.MainPage.DisplayAlert("Carrinho", "O carrinho está vazio.", "OK");
                return;
            }

            // IsRunning stays true from here until the result message is dismissed, so the page
            // can show work in progress.
            IsRunning = true;

            // Only finished items are sent: one left by the back button is dropped.
            _carrinhoServicos.LimparItensAbertos();
            // FinalizarCarrinho gets the shown list after the open items are cleared, and it runs
            // before the send.
            _carrinhoServicos.FinalizarCarrinho(_carrinho, CarrinhoItens);
            await _envioServicos.EnviarPedidoPendenteAsync(_carrinho);

            // A cart that went out is deleted by EnviarPedidoPendenteAsync.
            var carrinhoId = _carrinho.Id;
            if (_carrinhoServicos.BuscarCarrinho(x => x.Id == carrinhoId) == null)
                await Application.Current.MainPage.DisplayAlert("Pedido", "Pedido enviado.", "OK");
            else
                await Application.Current.MainPage.DisplayAlert("Pedido", "Não foi possível enviar o pedido: ele ficou em Pedidos Pendente.", "OK");

            IsRunning = false;
            // Either way, the user goes back to the root page.
            await Application.Current.MainPage.Navigation.PopToRootAsync();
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
