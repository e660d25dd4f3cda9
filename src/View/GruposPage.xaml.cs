using QuaneTo.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaneTo.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GruposPage : ContentPage
    {
        public GruposPage(int mesa,double comanda,int nropessoas)
        {
            InitializeComponent();
            // Each page gets its own view model for this table and order; the XAML bindings
            // resolve against it.
            BindingContext = new GruposViewModel(mesa, comanda, nropessoas);
        }
    }
}
