/*
 * Shows the summary rows of one table and comanda, with the sum of their non-cancelled totals, and
 * opens the transfer page for them. The constructor builds the header text, starts the
 * asynchronous load, and stores the origin table and comanda that the transfer command later
 * passes on. The load sets IsRunning around the service call. Each property setter raises
 * PropertyChanged so the view can refresh.
 */
using QuaneTo.Model;
using QuaneTo.Servicos;
using QuaneTo.View;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace QuaneTo.ViewModel
{
    public class ResumoMesaViewModel : INotifyPropertyChanged
    {
        #region Variables
        /// <summary>
        /// Created in the constructor and used only by the summary load.
        /// </summary>
        private readonly ResumoMesaServicos _resMesaServ;
        #endregion

        #region Property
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

        private List<ResumoMesa> _mesaResumo;
        public List<ResumoMesa> MesaResumo
        {
            get => _mesaResumo;
            set
            {
                _mesaResumo = value;
                onpropertyChanged("MesaResumo");
            }
        }

        private Decimal _totalResumo;
        public Decimal TotalResumo
        {
            get => _totalResumo;
            set
            {
                _totalResumo = value;
                onpropertyChanged("TotalResumo");
            }
        }


        public Command AcessarMesaComandaTransferenciaCommand { get; set; }

        private string _mesaComanda;
        public string MesaComanda
        {
            get => _mesaComanda;
            set
            {
                _mesaComanda = value;
                onpropertyChanged("MesaComanda");
            }
        }

        private int _mesaOrigem;
        public int MesaOrigem
        {
            get { return _mesaOrigem; }
            set
            {
                _mesaOrigem = value;
                onpropertyChanged("MesaOrigem");
            }
        }

        private int _comandaOrigem;
        public int ComandaOrigem
        {
            get { return _comandaOrigem; }
            set
            {
                _comandaOrigem = value;
                onpropertyChanged("ComandaOrigem");
            }
        }


        #endregion

        #region Methods
        /// <summary>
        /// Because this is async void, the constructor cannot await it. The code runs up to the
        /// await, control returns to the constructor, and the rest runs when the service result
        /// arrives.
        /// </summary>
        private async void CarregarResumoMesas(int CodMesa, int CodComanda)
        {
            IsRunning = true;
            MesaResumo = await _resMesaServ.CarregarResumoMesaAsync(CodMesa, CodComanda);
            TotalResumo = 0;

            if (MesaResumo != null && MesaResumo.Count > 0)
                TotalResumo = MesaResumo.Where(x => x.Cancelado == "N").Sum(x => x.Total);
            
            IsRunning = false;
        }

        public ResumoMesaViewModel(int CodMesa, int CodComanda)
        {
            _resMesaServ = new ResumoMesaServicos();

            // With CodMesa 5 and CodComanda 12, the header reads "Mesa 5 | Comanda 12".
            MesaComanda = "Mesa " + CodMesa + " | Comanda " + CodComanda;

            CarregarResumoMesas(CodMesa, CodComanda);

            // These are set after the load has started. They keep the constructor arguments for
            // the transfer page.
            MesaOrigem = CodMesa;
            ComandaOrigem = CodComanda;
            AcessarMesaComandaTransferenciaCommand = new Command(AcessarMesaComandaTransferencia);
        }

        #endregion

        private void AcessarMesaComandaTransferencia()
        {
            // Passes the origin table, the comanda and whatever list MesaResumo holds when the
            // command runs. Until the load finishes, that list is still null.
            Application.Current.MainPage.Navigation.PushAsync(new MesaComandaTransferenciaPage(MesaOrigem, ComandaOrigem, MesaResumo));
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        private void onpropertyChanged(string PropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
        }
        #endregion
    }
}
