/*
 * Builds a MesaComandaTransferenciaViewModel from the origin table, origin comanda and ResumoMesa
 * list, binds the page to it, and runs its toolbar-icon command each time the page appears.
 */
using QuaneTo.Model;
using QuaneTo.ViewModel;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaneTo.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MesaComandaTransferenciaPage : ContentPage
    {
        public MesaComandaTransferenciaPage(int MesaOrigem, int ComandaOrigem, List<ResumoMesa> MesaResumo)
        {
            InitializeComponent();
            BindingContext = new MesaComandaTransferenciaViewModel(MesaOrigem, ComandaOrigem, MesaResumo);
        }

        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                // If BindingContext has been replaced by another type, the cast yields null and
                // nothing runs.
                var viewModel = BindingContext as MesaComandaTransferenciaViewModel;
                if (viewModel == null)
                    return;

                // Runs on every appearance, including returning to the page. Any exception is
                // caught and ignored, so the page still shows.
                if (viewModel.AtualizaIcoToolBarItemCommand.CanExecute(null))
                    viewModel.AtualizaIcoToolBarItemCommand.Execute(null);
            }
            catch
            { }
        }
    }
}
