/*
 * Builds the table order page, binding it to a new MesaComandaViewModel, optionally seeded with a
 * Mesa; each time the page appears it runs the view model's toolbar icon command.
 */
using QuaneTo.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaneTo.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MesaComandaPage : ContentPage
    {
        public MesaComandaPage()
        {
            InitializeComponent();
            BindingContext = new ViewModel.MesaComandaViewModel();
        }

        /// <summary>
        /// A call with no arguments binds to the parameterless constructor, so this one runs only
        /// when a Mesa or explicit null is passed.
        /// </summary>
        public MesaComandaPage(Mesa mesa = null)
        {
            InitializeComponent();
            BindingContext = new ViewModel.MesaComandaViewModel(mesa);
        }

        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                var viewModel = BindingContext as ViewModel.MesaComandaViewModel;

                //Define se o ícone do pedido pendente está ou não visível
                if (viewModel == null)
                    return;

                // The command runs only when its CanExecute allows it; any exception here is
                // caught and discarded.
                if (viewModel.AtualizaIcoToolBarItemCommand.CanExecute(null))
                    viewModel.AtualizaIcoToolBarItemCommand.Execute(null);
            }
            catch
            {

            }
        }
    }
}
