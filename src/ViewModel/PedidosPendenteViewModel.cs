/*
 * Lists the carts that are finished and not yet sent, read from CarrinhoServicos at start, on the
 * refresh command and after each send or delete. The send command passes the checked carts one
 * after another to EnvioServicos, reads the list again and warns when any of them is still listed.
 * The delete command removes each checked cart with ExcluirCarrinhoCompleto. Choosing a cart
 * clears the choice and opens it in a CarrinhoPage.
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
    /// The finished orders not sent: send or delete the checked ones, open one in the cart.
    /// </summary>
    public class PedidosPendenteViewModel : INotifyPropertyChanged
    {
        #region Variaveis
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

        private List<Carrinho> _pedidosPendente;
        public List<Carrinho> PedidosPendente
        {
            get => _pedidosPendente;
            set
            {
                _pedidosPendente = value;
                onpropertyChanged("PedidosPendente");
            }
        }

        private Carrinho _selectedItemPedido;
        public Carrinho SelectedItemPedido
        {
            get => _selectedItemPedido;
            set
            {
                _selectedItemPedido = value;
                onpropertyChanged("SelectedItemPedido");

                // Clearing the choice keeps no row selected, so choosing the same cart again sets
                // a non-null value and navigates again.
                if (value != null)
                {
                    // Clearing the choice re-enters this setter with null, which is ignored.
                    SelectedItemPedido = null;
                    // value is the setter's argument, so the page gets the chosen cart even though
                    // the property is already null by now.
                    Application.Current.MainPage.Navigation.PushAsync(new CarrinhoPage(value));
                }
            }
        }

        public Command AtualizarCommand { get; set; }
        public Command GoToActionEnviarCommand { get; set; }
        public Command GoToActionExcluirCommand { get; set; }
        #endregion

        public PedidosPendenteViewModel()
        {
            _carrinhoServicos = new CarrinhoServicos();
            _envioServicos = new EnvioServicos();

            AtualizarCommand = new Command(Atualizar);
            GoToActionEnviarCommand = new Command(GoToActionEnviar);
            GoToActionExcluirCommand = new Command(GoToActionExcluir);

            Atualizar();
        }

        #region Methods
        private void Atualizar()
        {
            // Only carts with Finalizado true and Enviado false pass the filter handed to the
            // service.
            PedidosPendente = _carrinhoServicos.ConsultarVarios(x => x.Finalizado == true && x.Enviado == false);
        }

        private async void GoToActionEnviar()
        {
            IsRunning = true;

            // Copied into its own list because Atualizar replaces PedidosPendente; the copy keeps
            // the checked carts' ids for the check at the end.
            var marcados = PedidosPendente.Where(x => x.IsChecked).ToList();
            // Each send is awaited before the next starts, so the carts go in list order and a
            // slow send holds back the rest.
            foreach (var carrinho in marcados)
                await _envioServicos.EnviarPedidoPendenteAsync(carrinho);

            Atualizar();
            IsRunning = false;

            // A checked cart that is still listed after the reread is still unsent in the store:
            // with carts 3 and 5 checked and only 5 sent, 3 comes back and the alert shows once.
            if (PedidosPendente.Any(x => marcados.Any(m => m.Id == x.Id)))
                await Application.Current.MainPage.DisplayAlert("Pedidos Pendente", "Alguns pedidos não foram enviados e continuam pendentes.", "OK");
        }

        private void GoToActionExcluir()
        {
            // No confirmation is asked; the store is changed here and the list is read again
            // afterwards.
            foreach (var carrinho in PedidosPendente.Where(x => x.IsChecked))
                _carrinhoServicos.ExcluirCarrinhoCompleto(carrinho);

            Atualizar();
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
