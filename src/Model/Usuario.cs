/*
 * Stores app users in usuarios with login, name, password, ADM marker and linked waiter code.
 */
using QuaneTo.Banco;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace QuaneTo.Model
{
    [Table("usuarios")]
    public class Usuario : EntidadeBasica
    {
        public string Login { get; set; }

        public string Nome { get; set; }

        public string Senha { get; set; }

        public string ADM { get; set; }

        public int CodGarcomVinc { get; set; }
    }
}
