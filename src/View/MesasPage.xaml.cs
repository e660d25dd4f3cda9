/*
 * Page that binds a new MesasViewModel and, each time it appears, runs that view model's
 * AtualizaIcoToolBarItemCommand if the command allows it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaneTo.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MesasPage : ContentPage
    {
        public MesasPage()
        {
            InitializeComponent();
            this.BindingContext = new ViewModel.MesasViewModel();
        }

        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                var viewModel = BindingContext as ViewModel.MesasViewModel;
                // Returns without running the command if the binding context is not a
                // MesasViewModel.
                if (viewModel == null)
                    return;
                // CanExecute is checked first, so the command runs only when it reports it can.
                if (viewModel.AtualizaIcoToolBarItemCommand.CanExecute(null))
                    viewModel.AtualizaIcoToolBarItemCommand.Execute(null);
            }
            catch { }
        }
    }
}
