/*
 * Stores a product in produtos and reaches its composition rows through
 * ProdutosComposicaoServicos. Rows are matched when ProdutoComposicao.produtoPai equals this
 * product's Codigo, not its Id. No list is cached, so every property read runs a new query. Rows
 * of type "C" give ComposicaoNormal and the Composicao text, and rows of type "S" give
 * ComposicaoExtra.
 */
using QuaneTo.Banco;
using QuaneTo.Servicos;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaneTo.Model
{
    [Table("produtos")]
    public class Produto : EntidadeBasica
    {
        private ProdutosComposicaoServicos _prodCompServ;

        /// <summary>
        /// Each instance creates its own service, including instances built when rows are read.
        /// </summary>
        public Produto()
        {
            _prodCompServ = new ProdutosComposicaoServicos();
        }

        public string Nome { get; set; }

        public string Codigo { get; set; }

        public int QuantComposicao { get; set; }

        public decimal Preco { get; set; }

        public string GrupoNome { get; set; }

        [OneToMany]
        public List<ProdutoComposicao> ProdutoComposicao
        {
            get
            {
                return _prodCompServ.ConsultarVarios(x => x.produtoPai == Codigo);
            }
            // The setter is empty, so assigned lists are dropped and each read queries again.
            set { }
        }

        [Ignore]
        public string Composicao
        {
            get
            {
                return BuscaComposicao();
            }
        }

        [Ignore]
        public List<ProdutoComposicao> ComposicaoNormal
        {
            get
            {
                return _prodCompServ.ConsultarVarios(x => x.produtoPai == Codigo && x.tipoProdComposicao == "C");
            }
            set { }
        }

        [Ignore]
        public List<ProdutoComposicao> ComposicaoExtra
        {
            get
            {
                return _prodCompServ.ConsultarVarios(x => x.produtoPai == Codigo && x.tipoProdComposicao == "S");
            }
            set { }
        }

        private string BuscaComposicao()
        {
            var composicaoArray = _prodCompServ.ConsultarVarios(x => x.produtoPai == Codigo && x.tipoProdComposicao == "C").ToArray();

            // Type "C" rows named "A" and "B" give "A, B", and no rows give an empty string.
            return String.Join(", ", composicaoArray.Select(x => x.nomeProdComposicao));
        }
    }

}
