/*
 * Collects the table, tab and people count that start an order or open a summary. At construction,
 * the stored Config decides which fields show and what their placeholders say. LerCampos later
 * maps the shown fields to table and tab by the same rule. Both navigation actions go through
 * LerCampos, so an invalid field blocks them with a message. The scanner fills only the first
 * field.
 */
using QuaneTo.Model;
using QuaneTo.Servicos;
using QuaneTo.View;
using Xamarin.Forms;

namespace QuaneTo.ViewModel
{
    /// <summary>
    /// The table/tab entry. The fields follow the stored Config the way EnvioServicos reads the
    /// cart: with MesaFixa the first field is the table and a second one, the tab, shows with
    /// ComandaVariavel or MesaVinculada; without MesaFixa the one field is the tab.
    /// </summary>
    public class MesaComandaViewModel : IconesToolBarViewModel
    {
        #region Variaveis
        /// <summary>
        /// Config is read once, so a Config saved later does not change an open page.
        /// </summary>
        private readonly Config _config;
        #endregion

        #region Propertys
        private string _campo1;
        public string Campo1
        {
            get => _campo1;
            set
            {
                _campo1 = value;
                onpropertyChanged("Campo1");
            }
        }

        private string _campo2;
        public string Campo2
        {
            get => _campo2;
            set
            {
                _campo2 = value;
                onpropertyChanged("Campo2");
            }
        }

        public string PlaceHolderCampo1 { get; set; }
        public string PlaceHolderCampo2 { get; set; }
        public bool Campo1Visible { get; set; }
        public bool Campo2Visible { get; set; }

        /// <summary>
        /// Starts at 1, and the decrease command keeps it at 1 or above.
        /// </summary>
        private int _nPessoas = 1;
        public int NPessoas
        {
            get => _nPessoas;
            set
            {
                _nPessoas = value;
                onpropertyChanged("NPessoas");
            }
        }

        private string _mensagem;
        public string Mensagem
        {
            get => _mensagem;
            set
            {
                _mensagem = value;
                onpropertyChanged("Mensagem");
            }
        }

        public Command AumentarNroPessoasCommand { get; set; }
        public Command DiminuirNroPessoasCommand { get; set; }
        public Command AcessarResumoCommand { get; set; }
        public Command AcessarContinuarCommand { get; set; }
        public Command AcessarCapturaCodBarrasCommand { get; set; }
        #endregion

        public MesaComandaViewModel() : this(null)
        {
        }

        public MesaComandaViewModel(Mesa mesa)
        {
            _config = ConfigServicos.Configuracoes();

            Campo1Visible = true;
            if (_config.MesaFixa)
            {
                // For example, MesaVinculada on and ComandaVariavel off gives "Mesa Vinculada",
                // and any other mix gives "Mesa".
                PlaceHolderCampo1 = _config.MesaVinculada && !_config.ComandaVariavel ? "Mesa Vinculada" : "Mesa";
                PlaceHolderCampo2 = "Comanda";
                // The tab field shows if either flag is on; with both off, only the table is asked
                // for.
                Campo2Visible = _config.ComandaVariavel || _config.MesaVinculada;

                // A table passed in fills the first field, but only in MesaFixa mode.
                if (mesa != null)
                    Campo1 = mesa.Codigo.ToString();
            }
            else
            {
                // Campo2Visible keeps its default false, so only one field is read.
                PlaceHolderCampo1 = "Comanda";
            }

            AumentarNroPessoasCommand = new Command(() => NPessoas++);
            DiminuirNroPessoasCommand = new Command(() => NPessoas = NPessoas > 1 ? NPessoas - 1 : 1);
            AcessarResumoCommand = new Command(AcessarResumo);
            AcessarContinuarCommand = new Command(AcessarContinuar);
            AcessarCapturaCodBarrasCommand = new Command(() => AbrirLeitorCodigo(texto => Campo1 = texto));
        }

        #region Methods
        /// <summary>
        /// Reads the table and tab from the shown fields; a shown field that is empty or not a
        /// number leaves a Mensagem naming it and returns false.
        /// </summary>
        private bool LerCampos(out int mesa, out int comanda)
        {
            mesa = 0;
            comanda = 0;

            // Campo1 is always parsed, since Campo1Visible is set true in every case.
            if (!int.TryParse(Campo1, out var valor1))
            {
                Mensagem = "Informe um número válido em " + PlaceHolderCampo1 + ".";
                return false;
            }

            // A hidden second field gives 0; for example, without ComandaVariavel or MesaVinculada
            // the tab is 0.
            var valor2 = 0;
            if (Campo2Visible && !int.TryParse(Campo2, out valor2))
            {
                Mensagem = "Informe um número válido em " + PlaceHolderCampo2 + ".";
                return false;
            }

            // For example, MesaFixa with fields 12 and 7 gives table 12 and tab 7, while without
            // MesaFixa a field of 35 gives table 0 and tab 35.
            if (_config.MesaFixa)
            {
                mesa = valor1;
                comanda = valor2;
            }
            else
            {
                comanda = valor1;
            }

            Mensagem = "";
            return true;
        }

        private void AcessarResumo()
        {
            // Both actions push only after LerCampos succeeded; otherwise its message stays shown.
            if (LerCampos(out var mesa, out var comanda))
                Application.Current.MainPage.Navigation.PushAsync(new ResumoMesaPage(mesa, comanda));
        }

        private void AcessarContinuar()
        {
            // NPessoas goes to the groups page along with table and tab.
            if (LerCampos(out var mesa, out var comanda))
                Application.Current.MainPage.Navigation.PushAsync(new GruposPage(mesa, comanda, NPessoas));
        }
        #endregion
    }
}
