/*
 * Builds a Xamarin.Forms page from its compiled XAML and binds it to a view model made from the
 * cart item and composition settings.
 */
using QuaneTo.Model;
using QuaneTo.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaneTo.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComposicaoItemPage : ContentPage
    {
        public ComposicaoItemPage(CarrinhoItem value, string tipoComposicao = "C", int limiteComp = 0)
        {
            InitializeComponent();
            // The defaults "C" and 0 are passed through unchanged, and the view model decides what
            // they mean.
            BindingContext = new ComposicaoItemViewModel(value, tipoComposicao, limiteComp);
        }
    }
}
