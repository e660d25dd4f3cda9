/*
 * Names the source table, item and comanda of a transfer and its destination table.
 */
namespace QuaneTo.Model
{
    public class Transferencia
    {
        public int MesaOrigem { get; set; }

        public int ItemOrigem { get; set; }

        public int MesaDestino { get; set; }

        public int ComandaOrigem { get; set; }
    }
}
