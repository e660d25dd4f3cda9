/*
 * Builds the login screen from its compiled XAML, then binds it to a new LoginViewModel that runs
 * the form.
 */
using QuaneTo.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaneTo.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
            BindingContext = new LoginViewModel();
        }
    }
}
