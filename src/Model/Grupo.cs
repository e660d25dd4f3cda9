/*
 * Stores a product group name in the grupos table.
 */
using QuaneTo.Banco;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace QuaneTo.Model
{
    [Table("grupos")]
    public class Grupo : EntidadeBasica
    {
        public string Nome { get; set; }
    }
}
