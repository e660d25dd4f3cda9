/*
 * Binds the page to a CarrinhoViewModel, built empty or from a given Carrinho, and runs its
 * AtualizaCarrinhoItemCommand each time the page appears.
 */
using QuaneTo.Model;
using QuaneTo.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaneTo.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarrinhoPage : ContentPage
    {
        public CarrinhoPage()
        {
            InitializeComponent();
            BindingContext = new CarrinhoViewModel();
        }

        public CarrinhoPage(Carrinho carrinho)
        {
            InitializeComponent();
            BindingContext = new CarrinhoViewModel(carrinho);
        }

        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                // The as cast gives null if BindingContext now holds another type, and the method
                // then returns without running the command.
                var viewModel = BindingContext as CarrinhoViewModel;

                if (viewModel == null)
                    return;

                // Execute runs only when CanExecute allows it, and the empty catch below drops any
                // exception it throws.
                if (viewModel.AtualizaCarrinhoItemCommand.CanExecute(null))
                    viewModel.AtualizaCarrinhoItemCommand.Execute(null);
            }
            catch { }
        }
    }
}
