/*
 * Builds a master-detail shell whose detail pane, a red-barred NavigationPage, starts on MesasPage
 * or MesaComandaPage by a configuration flag, with MenuViewModel bound.
 */
using QuaneTo.Servicos;
using QuaneTo.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaneTo.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : MasterDetailPage
    {
        public MenuPage()
        {
            InitializeComponent();

            // The flag is read only here, so a later change needs a new MenuPage.
            if (ConfigServicos.Configuracoes().VisualizaMesas)
            {
                Detail = new NavigationPage(new MesasPage()) { BarBackgroundColor = Color.FromHex("#B81E20"), BarTextColor = Color.White };
            }
            else
            {
                Detail = new NavigationPage(new MesaComandaPage()) { BarBackgroundColor = Color.FromHex("#B81E20"), BarTextColor = Color.White };

            }
            // Hides any enclosing NavigationPage's bar, leaving only the detail's bar.
            NavigationPage.SetHasNavigationBar(this, false);

            BindingContext = new MenuViewModel();
        }
    }
}
