/*
 * Lets the user pick notes for one cart item. The constructor loads the stored notes as checkable
 * entries. Confirming joins the descriptions of the checked entries, one per line, and passes them
 * with the typed text to CarrinhoServicos.AddObservacao for that item, then leaves the page.
 * Cancelling only pops the page and passes nothing to the service.
 */
using QuaneTo.Model;
using QuaneTo.Servicos;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace QuaneTo.ViewModel
{
    /// <summary>
    /// The notes of a cart item: the stored notes to check, plus typed text.
    /// </summary>
    public class ObservacaoViewModel : INotifyPropertyChanged
    {
        #region Variaveis
        private readonly CarrinhoItem _carrinhoItem;
        private readonly CarrinhoServicos _carrinhoServicos;
        #endregion

        #region Propertys
        /// <summary>
        /// Plain property with no change notification: it is set once in the constructor, and the
        /// checked state lives on each entry's IsChecked.
        /// </summary>
        public List<ObservacaoLcto> Observacoes { get; set; }

        private string _obsDigitada;
        public string ObsDigitada
        {
            get => _obsDigitada;
            set
            {
                _obsDigitada = value;
                onpropertyChanged("ObsDigitada");
            }
        }

        public Command GoActionConfirmarCommand { get; set; }
        public Command GoActionCancelarCommand { get; set; }
        #endregion

        public ObservacaoViewModel(CarrinhoItem item)
        {
            _carrinhoItem = item;
            _carrinhoServicos = new CarrinhoServicos();

            Observacoes = new ObservacaoLctoServicos().ConsultarVarios();

            GoActionConfirmarCommand = new Command(GoActionConfirmar);
            GoActionCancelarCommand = new Command(() => Application.Current.MainPage.Navigation.PopAsync());
        }

        #region Methods
        private void GoActionConfirmar()
        {
            // Example: of entries A, B and C, with A and C checked, the text is A's description, a
            // line break, then C's; with none checked it is an empty string, which is still passed
            // on with ObsDigitada.
            var escolhidas = string.Join(Environment.NewLine, Observacoes.Where(x => x.IsChecked).Select(x => x.Descricao));

            _carrinhoServicos.AddObservacao(_carrinhoItem, escolhidas, ObsDigitada);
            // The pop is not awaited and happens after AddObservacao returns.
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
