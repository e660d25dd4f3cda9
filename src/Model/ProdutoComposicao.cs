/*
 * Stores one composition row of a product in produtoscomposicao, with its type code, quantity,
 * price and group. Produto finds it by the parent code in produtoPai.
 */
using QuaneTo.Banco;
using QuaneTo.Servicos;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace QuaneTo.Model
{
    [Table("produtoscomposicao")]
    public class ProdutoComposicao : EntidadeBasica
    {
        public string produtoPai { get; set; }

        public string produtoComposicao { get; set; }

        public string nomeProdComposicao { get; set; }

        public int qtdProdComposicao { get; set; }

        public decimal precoProdComposicao { get; set; }

        public string tipoProdComposicao { get; set; }

        /// <summary>
        /// Not stored, and each instance starts checked.
        /// </summary>
        [Ignore]
        public bool IsChecked { get; set; } = true;

        public int CodGrupoProduto { get; set; }

        /// <summary>
        /// Produto's own queries match on produtoPai, not on this Id key.
        /// </summary>
        [ForeignKey(typeof(Produto))]
        public int produtoId { get; set; }

        [ManyToOne]
        public Produto Produto { get; set; }
    }
}
