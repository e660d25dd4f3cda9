/*
 * Builds the configuration page from compiled XAML and binds it to a new ConfigViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaneTo.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfigPage : ContentPage
	{
		public ConfigPage ()
		{
			InitializeComponent ();
            // Each page instance creates its own view model, so no state is shared between pages.
            BindingContext = new ViewModel.ConfigViewModel();
        }
    }
}
