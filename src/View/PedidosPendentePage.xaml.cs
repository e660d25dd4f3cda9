/*
 * Code-behind that binds the page to a PedidosPendenteViewModel and runs its AtualizarCommand
 * whenever the page appears.
 */
using QuaneTo.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaneTo.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PedidosPendentePage : ContentPage
    {
        public PedidosPendentePage()
        {
            InitializeComponent();

            // OnAppearing relies on this type; any other BindingContext skips the refresh.
            BindingContext = new PedidosPendenteViewModel();
        }

        protected override void OnAppearing()
        {
            // Exceptions from the base call or the command are swallowed, so a failed refresh
            // fails silently.
            try
            {
                base.OnAppearing(); // must be called 

                PedidosPendenteViewModel viewModel = BindingContext as PedidosPendenteViewModel;
                if (viewModel == null)
                {
                    return;
                }

                // Reload data each time the page is displayed
                if (viewModel.AtualizarCommand.CanExecute(null))
                    viewModel.AtualizarCommand.Execute(null);

            }
            catch { }
        }
    }
}
