/*
 * Builds the notes screen for one cart item from its compiled XAML and binds it to an
 * ObservacaoViewModel made for that item.
 */
using QuaneTo.Model;
using QuaneTo.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaneTo.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ObservacaoPage : ContentPage
    {
        public ObservacaoPage(CarrinhoItem value)
        {
            InitializeComponent();
            BindingContext = new ObservacaoViewModel(value);
        }
    }
}
