/*
 * Adds the cart's stored total and its items, linked as a one-to-many relation.
 */
using System.Collections.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace QuaneTo.Model
{
    public partial class Carrinho : EntidadeBasica
    {
        public decimal ValorTotal { get; set; }

        [OneToMany]
        public List<CarrinhoItem> Itens { get; set; }
    }
}
