/*
 * Loads the page's compiled XAML, then binds it to a view model built from grupo, mesa, comanda
 * and nropessoas.
 */
using QuaneTo.Model;
using QuaneTo.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaneTo.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProdutosPage : ContentPage
    {
        public ProdutosPage(Grupo grupo, int mesa, double comanda, int nropessoas)
        {
            InitializeComponent();
            // Each page gets its own new view model, so its state is not shared between page
            // instances.
            BindingContext = new ProdutosViewModel(grupo, mesa, comanda, nropessoas);
        }
    }
}
