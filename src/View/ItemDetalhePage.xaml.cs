/*
 * Shows a cart item's details: the item passed to the constructor is wrapped in a view model that
 * becomes this page's binding context.
 */
using QuaneTo.Model;
using QuaneTo.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaneTo.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemDetalhePage : ContentPage
    {
        public ItemDetalhePage(CarrinhoItem value)
        {
            InitializeComponent();
            BindingContext = new ItemDetalheViewModel(value);
        }
    }
}
