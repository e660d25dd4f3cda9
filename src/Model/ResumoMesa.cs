/*
 * One line of a table summary: product, quantity, price, total, cancel and print markers, and
 * time. It has no Table attribute and is not among the tables Database creates.
 */
using QuaneTo.Banco;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace QuaneTo.Model
{
    public class ResumoMesa : EntidadeBasica
    {
        public string CodigoProduto { get; set; }

        public string ProdutoNome { get; set; }

        public decimal Quant { get; set; }

        public decimal Preco { get; set; }

        public decimal Total { get; set; }

        public string Cancelado { get; set; }

        /// <summary>
        /// IsCancelado, IsChecked and item are ignored by the ORM. Both flags start true.
        /// </summary>
        [Ignore]
        public bool IsCancelado { get; set; } = true;

        public string Impresso { get; set; }

        [Ignore]
        public bool IsChecked { get; set; } = true;

        public string Hora { get; set; }

        [Ignore]
        public int item { get; set; }
    }
}
