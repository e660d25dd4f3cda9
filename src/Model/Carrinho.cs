/*
 * Persisted carrinho row holding Mesa, Comanda, NroPessoas, Total and the Finalizado and Enviado
 * flags. Each instance builds its own CarrinhoServicos, and CarrinhoItem is re-queried through it
 * on every read as the items whose CarrinhoId equals this Id.
 */
using QuaneTo.Servicos;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System.Collections.Generic;

namespace QuaneTo.Model
{
    [SQLite.Table("carrinho")]
    public partial class Carrinho : EntidadeBasica
    {
        CarrinhoServicos _carrinhoServicos;
        [Ignore]
        public bool IsChecked { get; set; } = true;

        public Carrinho()
        {
            _carrinhoServicos = new CarrinhoServicos();
        }

        public int Mesa { get; set; }        
        public double Comanda { get; set; }
        public int NroPessoas { get; set; }
        public decimal Total { get; set; }
        public bool Finalizado { get; set; }
        public bool Enviado { get; set; }

        /// <summary>
        /// Assigning a list here does nothing.
        /// </summary>
        [OneToMany]
        public List<CarrinhoItem> CarrinhoItem { get => _carrinhoServicos.ConsultarItem(x => x.CarrinhoId == this.Id); set { } }
    }
}
