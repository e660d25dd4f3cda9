/*
 * Persisted line of a Carrinho holding product data, quantity, unit price and send flags. Setting
 * Quant or Preco recomputes Total as their product. Produto, Carrinho and CarrinhoItemComposicao
 * are looked up through per-instance service objects on each read, and their setters ignore the
 * assigned value.
 */
using QuaneTo.Model;
using QuaneTo.Servicos;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System.Collections.Generic;
using System.Linq;

namespace QuaneTo.Model
{
    [SQLite.Table("carrinhoitem")]
    public partial class CarrinhoItem : EntidadeBasica
    {
        CarrinhoServicos _carrinhoServicos;
        ProdutoServicos _produtoServicos;

        public CarrinhoItem()
        {
            _carrinhoServicos = new CarrinhoServicos();
            _produtoServicos = new ProdutoServicos();
        }

        public string CodProduto { get; set; }
        public string NomeProduto { get; set; }
        private decimal _quant;
        public decimal Quant
        {
            get => _quant;
            // Total follows the latest of the two setters: Quant 2 with Preco still 0 gives 0,
            // then Preco 3.50 gives 7.00. A later direct write to Total stands until Quant or
            // Preco is set again.
            set
            {
                _quant = value;
                TotalizaItem();
            }
        }
        private decimal _preco;
        public decimal Preco
        {
            get => _preco;
            set
            {
                _preco = value;
                TotalizaItem();
            }
        }
        public decimal Total { get; set; }
        public int Garcom { get; set; }
        public string Cancelado { get; set; } = "N";
        public string Obs { get; set; }
        public string ComposicaoPadrao { get; set; }
        public string ComposicaoExtra { get; set; }
        public bool ItemFinalizado { get; set; }
        public bool ItemEnviado { get; set; }
        /// <summary>
        /// Copied unchanged into the Pedido sent for this item.
        /// </summary>
        public string GUID { get; set; }

        private void TotalizaItem()
        {
            this.Total = this.Quant * this.Preco;
        }

        [Ignore]
        public Produto Produto { get => RetornProduto(); set { } }

        /// <summary>
        /// First Produto whose Codigo equals CodProduto, or null when none matches.
        /// </summary>
        private Produto RetornProduto()
        {
            return _produtoServicos.ConsultarVarios(x => x.Codigo == this.CodProduto).ToList().FirstOrDefault();
        }

        [Ignore]
        public Carrinho Carrinho { get => RetornaCarrinho(); set { } }

        [ForeignKey(typeof(Carrinho))]
        public int CarrinhoId { get; set; }
        [OneToMany]
        public List<CarrinhoItemComposicao> CarrinhoItemComposicao { get => _carrinhoServicos.ConsultarItemComposicao(x => x.CarrinhoItemId == this.Id); set { } }

        /// <summary>
        /// Null when no Carrinho has Id equal to CarrinhoId.
        /// </summary>
        private Carrinho RetornaCarrinho()
        {
            return _carrinhoServicos.ConsultarVarios(x => x.Id == this.CarrinhoId).ToList().FirstOrDefault();
        }
    }
}
