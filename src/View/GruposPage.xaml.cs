/*
 * Binds the page to a GruposViewModel built from the table, order and head count passed in, then
 * asks that view model to refresh its toolbar icon when the page appears.
 */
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
            // OnAppearing reads this object back by casting BindingContext, so assigning a
            // different type there makes it skip the refresh.
            BindingContext = new GruposViewModel(mesa, comanda, nropessoas);
        }

        protected override void OnAppearing()
        {
            // Any exception from the base call or the command is swallowed here, so the page still
            // shows.
            try
            {
                base.OnAppearing();
                var viewModel = BindingContext as GruposViewModel;
                if (viewModel == null)
                    return;
                // Runs on every appearance, so the cart icon follows the items confirmed here.
                if (viewModel.AtualizaIcoToolBarItemCommand.CanExecute(null))
                    viewModel.AtualizaIcoToolBarItemCommand.Execute(null);
            }
            catch { }
        }
    }
}
