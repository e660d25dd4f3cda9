/*
 * Displays a compiled-XAML page bound to a ResumoMesaViewModel built from the two codes it is
 * given.
 */
using QuaneTo.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaneTo.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResumoMesaPage : ContentPage
    {
        public ResumoMesaPage(int CodMesa, int CodComanda)
        {
            InitializeComponent();
            
            // The page stores neither code itself; only the view model holds them.
            this.BindingContext = new ResumoMesaViewModel(CodMesa, CodComanda);
        }
    }
}
