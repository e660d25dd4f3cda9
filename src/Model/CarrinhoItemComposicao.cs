/*
 * Stores one composition line of a cart item in carrinhoitemcomposicao, with its own selection
 * flag, a chosen quantity and a foreign key to its CarrinhoItem. The parent item is not kept in
 * memory: each read of CarrinhoItem queries it through CarrinhoServicos by CarrinhoItemId.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;
using QuaneTo.Servicos;

namespace QuaneTo.Model
{
    [Table("carrinhoitemcomposicao")]
    public class CarrinhoItemComposicao : EntidadeBasica
    {
        private CarrinhoServicos _carrinhoServicos;

        private bool _isChecked;

        public int qtdComposicaoEscolhida { get; set; } = 1;

        /// <summary>
        /// Every instance creates its own CarrinhoServicos, including instances the ORM builds when
        /// it reads rows.
        /// </summary>
        public CarrinhoItemComposicao()
        {
            _carrinhoServicos = new CarrinhoServicos();
        }

        public string TipoComposicao { get; set; }

        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                _isChecked = value;

                // Unchecking resets the chosen quantity to 1.
                if (!value)
                {
                    qtdComposicaoEscolhida = 1;
                }
            }
        }

        public string produtoComposicao { get; set; }

        public string nomeProdComposicao { get; set; }

        public int qtdProdComposicao { get; set; }

        public decimal precoProdComposicao { get; set; }

        public int CodGrupoProduto { get; set; }

        [ForeignKey(typeof(CarrinhoItem))]
        public int CarrinhoItemId { get; set; }

        [ManyToOne]
        public CarrinhoItem CarrinhoItem
        {
            // The parent is looked up again on each read, so the result matches the stored item at
            // that moment.
            get { return _carrinhoServicos.BuscarCarrinhoItem(x => x.Id == CarrinhoItemId); }
            // The setter is empty, so anything assigned here is dropped.
            set { }
        }
    }
}
