/*
 * Keeps the tables grid's list. The constructor fills Mesas from MesaServicos.ConsultarVarios. The
 * refresh command runs CarregarMesas and then reads the list again. Tapping a table pushes a
 * MesaComandaPage for it. IsRunning is set only for the length of a refresh. Changes are announced
 * through the inherited onpropertyChanged.
 */
using QuaneTo.Model;
using QuaneTo.Servicos;
using QuaneTo.View;
using System.Collections.Generic;
using Xamarin.Forms;

namespace QuaneTo.ViewModel
{
    /// <summary>
    /// The tables grid: the stored tables with their status, reloaded from the server on request;
    /// a tapped table opens the table/tab entry for it.
    /// </summary>
    public class MesasViewModel : IconesToolBarViewModel
    {
        #region Variaveis
        private readonly MesaServicos _mesaServicos;
        #endregion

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

        private List<Mesa> _mesas;
        public List<Mesa> Mesas
        {
            get => _mesas;
            set
            {
                _mesas = value;
                onpropertyChanged("Mesas");
            }
        }

        public Command GoActionAtualizarCommand { get; set; }
        public Command ItemTappedCommand { get; set; }
        #endregion

        public MesasViewModel()
        {
            _mesaServicos = new MesaServicos();

            GoActionAtualizarCommand = new Command(GoActionAtualizar);
            ItemTappedCommand = new Command(ItemTapped);

            // Only reads the stored tables; CarregarMesas, which the refresh command runs, is not
            // called here, so the grid starts with whatever is already stored.
            Mesas = _mesaServicos.ConsultarVarios();
        }

        #region Methods
        private async void GoActionAtualizar()
        {
            IsRunning = true;

            // A false result only raises the alert; the tables are still read again below, so a
            // failed load still reassigns Mesas and clears IsRunning.
            if (!await _mesaServicos.CarregarMesas())
                await Application.Current.MainPage.DisplayAlert("Mesas", "Não foi possível conectar ao servidor.", "OK");

            // Assigning a new List, rather than changing the old one, is what raises the change
            // notification the grid follows, since List itself sends none.
            Mesas = _mesaServicos.ConsultarVarios();
            IsRunning = false;
        }

        private void ItemTapped(object item)
        {
            // Anything that is not a Mesa is ignored, and the push is not awaited.
            if (item is Mesa mesa)
                Application.Current.MainPage.Navigation.PushAsync(new MesaComandaPage(mesa));
        }
        #endregion
    }
}
