/*
 * Backs the settings page: it starts from the stored Config, can replace it with the server's
 * default, and stores whatever the form holds on Salvar. The server default is only shown in the
 * form until Salvar stores it.
 */
using QuaneTo.Model;
using QuaneTo.Servicos;
using System.ComponentModel;
using Xamarin.Forms;

namespace QuaneTo.ViewModel
{
    /// <summary>
    /// The settings form: the stored Config, filled from the server by "Config Default" and stored
    /// by "Salvar".
    /// </summary>
    public class ConfigViewModel : INotifyPropertyChanged
    {
        #region Propertys
        private bool _isRunning;
        public bool IsRunning
        {
            get => _isRunning;
            set
            {
                _isRunning = value;
                onpropertyChanged("IsRunning");
            }
        }

        private Config _config;
        public Config Config
        {
            get => _config;
            set
            {
                _config = value;
                onpropertyChanged("Config");
            }
        }

        public Command GoActionDefaultConfigCommand { get; set; }
        public Command GoActionSalvarCommand { get; set; }
        #endregion

        public ConfigViewModel()
        {
            // The form starts from the settings already stored.
            Config = ConfigServicos.Configuracoes();

            GoActionDefaultConfigCommand = new Command(GoActionDefaultConfig);
            GoActionSalvarCommand = new Command(GoActionSalvar);
        }

        #region Methods
        private async void GoActionDefaultConfig()
        {
            // IsRunning wraps only the server call and is cleared before the result is checked.
            IsRunning = true;

            var config = await ConfigServicos.CarregarConfig();

            IsRunning = false;

            // On a null result, the form keeps its values and the connection alert shows.
            if (config != null)
                Config = config;
            else
                await Application.Current.MainPage.DisplayAlert("Configurações", "Não foi possível conectar ao servidor.", "OK");
        }

        private async void GoActionSalvar()
        {
            // The Config bound to the form is stored as it stands, and then the alert and the page
            // close follow in that order.
            ConfigServicos.SalvarConfiguracoes(Config);

            await Application.Current.MainPage.DisplayAlert("Configurações", "Configurações salvas.", "OK");
            await Application.Current.MainPage.Navigation.PopAsync();
        }
        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        private void onpropertyChanged(string PropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
        }
        #endregion
    }
}
