/*
 * Edits one kind of composition row of a cart item, chosen by tipoComposicao, and writes the rows
 * back on confirm. The rows already on the item are reused; only when none exist are they built
 * from the product by CarrinhoServicos. Confirm checks the extra limit before AddComposicao stores
 * the list, while cancel just pops the page.
 */
using QuaneTo.Model;
using QuaneTo.Servicos;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace QuaneTo.ViewModel
{
    /// <summary>
    /// The standard ingredients ("C", uncheck to remove) or paid extras ("S", up to limiteComp
    /// when it is above 0) of a cart item.
    /// </summary>
    public class ComposicaoItemViewModel : INotifyPropertyChanged
    {
        #region Variaveis
        private readonly CarrinhoItem _carrinhoItem;
        private readonly CarrinhoServicos _carrinhoServicos;
        /// <summary>
        /// Zero or less means there is no limit on checked rows.
        /// </summary>
        private readonly int _limiteComp;
        #endregion

        #region Propertys
        private List<CarrinhoItemComposicao> _composicoes;
        public List<CarrinhoItemComposicao> Composicoes
        {
            get => _composicoes;
            set
            {
                _composicoes = value;
                onpropertyChanged("Composicoes");
            }
        }

        public CarrinhoItemComposicao SelectedItemComposicao { get; set; }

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

        public Command GoActionConfirmarCommand { get; set; }
        public Command GoActionCancelarCommand { get; set; }
        #endregion

        public ComposicaoItemViewModel(CarrinhoItem item, string tipoComposicao, int limiteComp)
        {
            _carrinhoItem = item;
            _carrinhoServicos = new CarrinhoServicos();
            _limiteComp = limiteComp;

            // The item's rows of this kind are made from the product the first time only.
            Composicoes = item.CarrinhoItemComposicao.Where(x => x.TipoComposicao == tipoComposicao).ToList();
            // An empty result means the item has no rows of this kind yet, so the rows from
            // InicializaComposicaoCarrinhoItem are used instead.
            if (Composicoes.Count == 0)
                Composicoes = _carrinhoServicos.InicializaComposicaoCarrinhoItem(item, tipoComposicao);

            GoActionConfirmarCommand = new Command(GoActionConfirmar);
            // Cancel closes the page without calling AddComposicao.
            GoActionCancelarCommand = new Command(() => Application.Current.MainPage.Navigation.PopAsync());
        }

        #region Methods
        private void GoActionConfirmar()
        {
            // For example, limit 2 with 3 rows checked sets the message and stores nothing, while
            // limit 0 passes with any number checked.
            if (_limiteComp > 0 && Composicoes.Count(x => x.IsChecked) > _limiteComp)
            {
                Mensagem = "Escolha no máximo " + _limiteComp + " itens.";
                return;
            }

            // The full list is passed, with checked and unchecked rows alike, before the page
            // closes.
            _carrinhoServicos.AddComposicao(_carrinhoItem, Composicoes);
            Application.Current.MainPage.Navigation.PopAsync();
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
