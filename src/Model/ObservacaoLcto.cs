/*
 * Stores observation entries with code and description. IsChecked is marked Ignore, so it is never
 * stored.
 */
using QuaneTo.Banco;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace QuaneTo.Model
{
    [Table("observacaolcto")]
    public class ObservacaoLcto : EntidadeBasica
    {
        public int Codigo { get; set; }

        public string Descricao { get; set; }

        [Ignore]
        public bool IsChecked { get; set; }
    }
}
