/*
 * Backs the side menu, where each action first hides the menu through MenuIsPresented. Atualizar
 * dados reloads the settings and each catalogue table from the server, and reports success only
 * when all of them succeeded. Sair saves an empty user and swaps the app back to the login page.
 */
using QuaneTo.Model;
using QuaneTo.Servicos;
using QuaneTo.View;
using System.ComponentModel;
using Xamarin.Forms;

namespace QuaneTo.ViewModel
{
    /// <summary>
    /// The side menu: pending orders, "Atualizar dados" (the catalogue and settings from the
    /// server) and log out.
    /// </summary>
    public class MenuViewModel : INotifyPropertyChanged
    {
        #region Propertys
        private bool _menuIsPresented;
        public bool MenuIsPresented
        {
            get => _menuIsPresented;
            set
            {
                _menuIsPresented = value;
                onpropertyChanged("MenuIsPresented");
            }
        }

        public string TextoSair { get; set; }

        public Command AcessarPedidosPendentesCommand { get; set; }
        public Command AcessarAtualizaDadosCommand { get; set; }
        public Command SairCommand { get; set; }
        #endregion

        public MenuViewModel()
        {
            // With no saved login, the name part is empty, giving "Sair ()".
            TextoSair = "Sair (" + LoginServicos.Login()?.Nome + ")";

            AcessarPedidosPendentesCommand = new Command(AcessarPedidosPendentes);
            AcessarAtualizaDadosCommand = new Command(AcessarAtualizaDados);
            SairCommand = new Command(Sair);
        }

        #region Methods
        private void AcessarPedidosPendentes()
        {
            // The menu is hidden before the page is pushed.
            MenuIsPresented = false;
            Application.Current.MainPage.Navigation.PushAsync(new PedidosPendentePage());
        }

        private async void AcessarAtualizaDados()
        {
            MenuIsPresented = false;

            var config = await ConfigServicos.CarregarConfig();
            // The settings are stored only when they arrived.
            if (config != null)
                ConfigServicos.SalvarConfiguracoes(config);

            // Every load runs, even after one has failed.
            var atualizado = config != null;
            // For example, a null config starts the flag false; the six loads still run and the
            // failure message shows.
            atualizado &= await new GrupoServicos().CarregarGrupos();
            atualizado &= await new ProdutoServicos().CarregarProdutos();
            atualizado &= await new ProdutosComposicaoServicos().CarregarProdutosComposicao();
            atualizado &= await new ObservacaoLctoServicos().CarregarObsLcto();
            atualizado &= await new MesaServicos().CarregarMesas();
            atualizado &= await new UsuarioServicos().CarregarUsuario();

            if (atualizado)
            {
                // The last-update time is stamped only when the config and all six loads
                // succeeded.
                ConfigServicos.AtualizaDtHrUltAtualizacao();
                await Application.Current.MainPage.DisplayAlert("Atualizar dados", "Dados atualizados.", "OK");
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Atualizar dados", "Não foi possível atualizar os dados: verifique a conexão com o servidor.", "OK");
            }
        }

        private void Sair()
        {
            MenuIsPresented = false;
            // An empty Usuario has no Login, so App opens the login page on the next start.
            LoginServicos.SalvarLogin(new Usuario());
            // Replacing MainPage drops the whole stack, so back cannot reach the menu.
            Application.Current.MainPage = new NavigationPage(new LoginPage());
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
