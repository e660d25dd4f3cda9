/*
 * Base view model for screens with the pending-orders and cart toolbar icons, which also offers a
 * scanner helper to subclasses. The icons are computed from the stored carts. The alert shows
 * while some finished cart is unsent, and the cart icon shows while the open cart has a finished
 * item. Both are set once in the constructor, before any subclass constructor body runs, and are
 * refreshed only through AtualizaIcoToolBarItemCommand. Subclasses raise their own property
 * changes through the protected onpropertyChanged and share _carrinhoServicos.
 */
using QuaneTo.Servicos;
using QuaneTo.View;
using System;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;

namespace QuaneTo.ViewModel
{
    /// <summary>
    /// Toolbar icons shared by the table/tab entry, tables, transfer and groups screens: the
    /// pending-orders alert and the cart, with the pages they open; also the QR code scanner.
    /// </summary>
    public class IconesToolBarViewModel : INotifyPropertyChanged
    {
        #region Variaveis
        protected readonly CarrinhoServicos _carrinhoServicos;
        #endregion

        #region Propertys
        private string _imagemAlerta;
        public string ImagemAlerta
        {
            get => _imagemAlerta;
            set
            {
                _imagemAlerta = value;
                onpropertyChanged("ImagemAlerta");
            }
        }

        private string _imagemCarrinho;
        public string ImagemCarrinho
        {
            get => _imagemCarrinho;
            set
            {
                _imagemCarrinho = value;
                onpropertyChanged("ImagemCarrinho");
            }
        }

        public Command AtualizaIcoToolBarItemCommand { get; set; }
        public Command GoActionPedidoPendenteCommand { get; set; }
        public Command GoActionCarrinhoCommand { get; set; }
        #endregion

        public IconesToolBarViewModel()
        {
            _carrinhoServicos = new CarrinhoServicos();

            AtualizaIcoToolBarItemCommand = new Command(AtualizaIcoToolBarItem);
            GoActionPedidoPendenteCommand = new Command(GoActionPedidoPendente);
            GoActionCarrinhoCommand = new Command(GoActionCarrinho);

            AtualizaIcoToolBarItem();
        }

        #region Methods
        /// <summary>
        /// An open cart holding only unfinished items counts as empty, which matches what
        /// CarrinhoViewModel lists.
        /// </summary>
        private bool CarrinhoAbertoComItens()
        {
            var carrinho = _carrinhoServicos.BuscarCarrinho(x => x.Finalizado == false);

            return carrinho != null && carrinho.CarrinhoItem.Any(x => x.ItemFinalizado);
        }

        private void AtualizaIcoToolBarItem()
        {
            // Pending orders are the finished carts that have not been sent.
            var pendentes = _carrinhoServicos.ConsultarVarios(x => x.Finalizado == true && x.Enviado == false);

            // A null image name leaves the icon without a picture; for example, zero pending carts
            // gives null here.
            ImagemAlerta = pendentes.Count > 0 ? "alerta.png" : null;
            ImagemCarrinho = CarrinhoAbertoComItens() ? "carrinho.png" : null;
        }

        private void GoActionPedidoPendente()
        {
            Application.Current.MainPage.Navigation.PushAsync(new PedidosPendentePage());
        }

        private void GoActionCarrinho()
        {
            // The check runs again at tap time, since the icon can be stale until the next
            // refresh.
            if (CarrinhoAbertoComItens())
                Application.Current.MainPage.Navigation.PushAsync(new CarrinhoPage());
            else
                Application.Current.MainPage.DisplayAlert("Carrinho", "O carrinho está vazio.", "OK");
        }

        /// <summary>
        /// Opens the scanner page; what it reads is handed to preencher and the page closes.
        /// </summary>
        protected void AbrirLeitorCodigo(Action<string> preencher)
        {
            var leitor = new ZXingScannerPage();

            leitor.OnScanResult += (resultado) =>
            {
                // Scanning is stopped at the first result so that later reads do not keep
                // arriving.
                leitor.IsScanning = false;

                // Navigation and the callback run on the main thread; the scanner page is popped
                // first, so preencher sets the field after the page closes.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Application.Current.MainPage.Navigation.PopAsync();
                    preencher(resultado.Text);
                });
            };

            // The result handler is attached before the page is pushed.
            Application.Current.MainPage.Navigation.PushAsync(leitor);
        }
        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        protected void onpropertyChanged(string PropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
        }
        #endregion
    }
}
