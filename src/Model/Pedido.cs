/*
 * Plain order line holding table, linked table, comanda, number of people, product, quantity,
 * price and waiter. It does not derive from EntidadeBasica.
 */
namespace QuaneTo.Model
{
    public class Pedido
    {
        public int Mesa { get; set; }

        public int MesaVinculada { get; set; }

        public double Comanda { get; set; }

        public int Pessoas { get; set; }

        public decimal Total { get; set; }

        public string CodProduto { get; set; }

        public string NomeProduto { get; set; }

        public decimal Quant { get; set; }

        public decimal Preco { get; set; }

        /// <summary>
        /// Cancelado defaults to "N", and Obs and Composicao default to empty strings rather than
        /// null. SaidaImpressao starts as "1".
        /// </summary>
        public string Cancelado { get; set; } = "N";

        public string Obs { get; set; } = "";

        public string Composicao { get; set; } = "";

        public int Garcom { get; set; }

        public string GUID { get; set; }

        public string SaidaImpressao { get; set; } = "1";
    }
}
