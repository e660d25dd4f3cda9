/*
 * Stores a dining table's code, name and status in mesas. ImagemMesaConverter turns the status
 * into an image.
 */
using QuaneTo.Banco;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace QuaneTo.Model
{
    [Table("mesas")]
    public class Mesa : EntidadeBasica
    {
        public int Codigo { get; set; }

        public string Nome { get; set; }

        public string Status { get; set; }
    }
}
