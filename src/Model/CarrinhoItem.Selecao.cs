/*
 * Adds selection state to a cart item: a chosen quantity that starts at 1, a selected total price,
 * and a product code and name.
 */
using QuaneTo.Servicos;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System.Collections.Generic;

namespace QuaneTo.Model
{
    public partial class CarrinhoItem : EntidadeBasica
    {
        private bool _isChecked;

        public int qtdEscolhida { get; set; } = 1;

        public decimal precoTotalProdSelecionado { get; set; }

        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                _isChecked = value;

                // Unchecking resets the chosen quantity to 1, so a later re-check starts from one.
                // Checking leaves the quantity as it is.
                if (!value)
                {
                    qtdEscolhida = 1;
                }
            }
        }

        public string produto { get; set; }

        public string nomeProd { get; set; }
    }
}
