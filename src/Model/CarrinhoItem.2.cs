using QuaneTo.Servicos;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System.Collections.Generic;

namespace QuaneTo.Model
{
    [Table("carrinhoitem")]
    public class CarrinhoItem : EntidadeBasica
    {
        private CarrinhoServicos _carrinhoServicos;

        private bool _isChecked;

        public int qtdEscolhida { get; set; } = 1;

        public decimal precoTotalProdSelecionado { get; set; }

        /// <summary>
        /// Each item builds its own CarrinhoServicos, so every instance the ORM materializes also
        /// creates one.
        /// </summary>
        public CarrinhoItem()
        {
            _carrinhoServicos = new CarrinhoServicos();
        }

        /// <summary>
        /// Unchecking an item resets its chosen quantity to 1, so a later re-check starts from 1
        /// rather than the old count.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                _isChecked = value;

                if (!value)
                {
                    qtdEscolhida = 1;
                }
            }
        }

        public string produto { get; set; }

        public string nomeProd { get; set; }

        [ForeignKey(typeof(Carrinho))]
        public int CarrinhoId { get; set; }

        /// <summary>
        /// The getter queries the cart by CarrinhoId on every read and the setter discards any
        /// value, so assigning Carrinho never changes CarrinhoId.
        /// </summary>
        [ManyToOne(null, null)]
        public Carrinho Carrinho
        {
            get { return _carrinhoServicos.BuscarCarrinho(x => x.Id == CarrinhoId); }
            set { }
        }

        [OneToMany(null, null)]
        public List<CarrinhoItemComposicao> CarrinhoItemComposicao { get; set; }
    }
}
