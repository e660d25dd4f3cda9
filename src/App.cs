using QuaneTo.Servicos;
using QuaneTo.View;
using Xamarin.Forms;

namespace QuaneTo
{
    /// <summary>
    /// The app: the menu when a login is saved, else the login screen.
    /// </summary>
    public class App : Application
    {
        public App()
        {
            var usuario = LoginServicos.Login();

            if (usuario != null && !string.IsNullOrEmpty(usuario.Login))
                MainPage = new NavigationPage(new MenuPage());
            else
                MainPage = new NavigationPage(new LoginPage());
        }
    }
}
