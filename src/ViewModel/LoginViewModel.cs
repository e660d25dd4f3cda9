/*
 * Handles the login form. Once both fields are filled, the user list is refreshed from the server
 * and the typed pair is looked up in it. A match is saved through LoginServicos and replaces the
 * whole navigation with the menu. The settings page is reachable before logging in.
 */
using QuaneTo.Model;
using QuaneTo.Servicos;
using QuaneTo.View;
using System.ComponentModel;
using Xamarin.Forms;

namespace QuaneTo.ViewModel
{
    /// <summary>
    /// The login screen: checks the pair against the users refreshed from the server (the stored
    /// ones when it can't be reached), keeps the match as the saved login and opens the menu.
    /// </summary>
    public class LoginViewModel : INotifyPropertyChanged
    {
        #region Propertys
        private string _login;
        public string Login
        {
            get => _login;
            set
            {
                _login = value;
                onpropertyChanged("Login");
            }
        }

        private string _senha;
        public string Senha
        {
            get => _senha;
            set
            {
                _senha = value;
                onpropertyChanged("Senha");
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

        public Command EntrarCommand { get; set; }
        public Command AcessarConfigCommand { get; set; }
        #endregion

        public LoginViewModel()
        {
            EntrarCommand = new Command(Entrar);
            // Config is pushed on the login navigation, so server settings can be set before the
            // first login.
            AcessarConfigCommand = new Command(() => Application.Current.MainPage.Navigation.PushAsync(new ConfigPage()));
        }

        #region Methods
        private async void Entrar()
        {
            // An empty login or password stops here, before any server call.
            if (string.IsNullOrEmpty(Login) || string.IsNullOrEmpty(Senha))
            {
                Mensagem = "Informe o login e a senha.";
                return;
            }

            // When the server can't be reached the stored users stay.
            var usuarioServicos = new UsuarioServicos();
            await usuarioServicos.CarregarUsuario();

            // No match (null) is reported without saying which field was wrong.
            var usuario = usuarioServicos.ConsultarPorLoginSenha(new Usuario { Login = Login, Senha = Senha });
            if (usuario == null)
            {
                Mensagem = "Login ou senha incorretos.";
                return;
            }

            Mensagem = "";
            // The saved login is what App checks at start, so the next launch opens the menu
            // directly.
            LoginServicos.SalvarLogin(usuario);
            // MainPage is replaced rather than pushed, so back does not return to the login form.
            Application.Current.MainPage = new NavigationPage(new MenuPage());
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
