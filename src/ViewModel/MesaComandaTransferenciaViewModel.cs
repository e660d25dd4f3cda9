/*
 * Transfers summary lines from an origin table and tab to a destination table typed or scanned
 * into Mesa. Lines are sent one Transferencia at a time through EnvioServicos. The first refusal
 * stops the loop with a message naming that product. Only when every line went through does the
 * page report success and return to the root.
 */
using QuaneTo.Model;
using QuaneTo.Servicos;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace QuaneTo.ViewModel
{
    /// <summary>
    /// Moves the checked, not cancelled lines of a table's or tab's summary to another table.
    /// </summary>
    public class MesaComandaTransferenciaViewModel : IconesToolBarViewModel
    {
        #region Variaveis
        private readonly EnvioServicos _envioServicos;
        private readonly int _mesaOrigem;
        private readonly int _comandaOrigem;
        private readonly List<ResumoMesa> _mesaResumo;
        #endregion

        #region Propertys
        private string _mesa;
        public string Mesa
        {
            get => _mesa;
            set
            {
                _mesa = value;
                onpropertyChanged("Mesa");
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

        public Command GoToActionEnviarCommand { get; set; }
        public Command AcessarCapturaCodBarrasCommand { get; set; }
        #endregion

        public MesaComandaTransferenciaViewModel(int MesaOrigem, int ComandaOrigem, List<ResumoMesa> MesaResumo)
        {
            _envioServicos = new EnvioServicos();
            _mesaOrigem = MesaOrigem;
            _comandaOrigem = ComandaOrigem;
            // A null summary becomes an empty list, which ends at the no-selection message.
            _mesaResumo = MesaResumo ?? new List<ResumoMesa>();

            GoToActionEnviarCommand = new Command(GoToActionEnviar);
            AcessarCapturaCodBarrasCommand = new Command(() => AbrirLeitorCodigo(texto => Mesa = texto));
        }

        #region Methods
        private async void GoToActionEnviar()
        {
            // The destination must parse as an integer, and a scanned code that is not a number is
            // rejected the same way.
            if (!int.TryParse(Mesa, out var mesaDestino))
            {
                Mensagem = "Informe um número válido na mesa de destino.";
                return;
            }

            // Lines marked Cancelado "S" are skipped even when checked.
            var itens = _mesaResumo.Where(x => x.IsChecked && x.Cancelado != "S").ToList();
            if (itens.Count == 0)
            {
                Mensagem = "Nenhum item selecionado para transferir.";
                return;
            }

            foreach (var item in itens)
            {
                var transferencia = new Transferencia
                {
                    MesaOrigem = _mesaOrigem,
                    ComandaOrigem = _comandaOrigem,
                    ItemOrigem = item.item,
                    MesaDestino = mesaDestino
                };

                // Lines sent before a failure are not undone here; with three lines and the second
                // refused, the first has already been sent.
                if (!await _envioServicos.EnviarTransferencia(transferencia))
                {
                    Mensagem = "Não foi possível transferir o item " + item.ProdutoNome + ": o servidor recusou ou não respondeu.";
                    return;
                }
            }

            Mensagem = "";
            await Application.Current.MainPage.DisplayAlert("Transferência", "Transferência realizada.", "OK");
            // Pops back to the root page of the navigation stack.
            await Application.Current.MainPage.Navigation.PopToRootAsync();
        }
        #endregion
    }
}
