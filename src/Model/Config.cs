/*
 * Holds app settings in the config table: server address, table-handling flags, GrupoSabor and the
 * time of the last update.
 */
using QuaneTo.Banco;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace QuaneTo.Model
{
    [Table("config")]
    public class Config : EntidadeBasica
    {
        /// <summary>
        /// New instances point at a local address until a saved value replaces it. MesaFixa
        /// likewise starts true.
        /// </summary>
        public string Endereco { get; set; } = "http://localhost:54591";

        public bool VisualizaMesas { get; set; }

        public bool MesaVinculada { get; set; }

        public bool MesaFixa { get; set; } = true;

        public bool ComandaVariavel { get; set; }

        public string GrupoSabor { get; set; }

        public DateTime DtHrUltAtualizacao { get; set; }
    }
}
