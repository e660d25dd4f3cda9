/*
 * Base for stored entities: an auto-incremented integer key and a local-time stamp set at
 * construction.
 */
using System;
using SQLite;

namespace QuaneTo.Model
{
    public class EntidadeBasica
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public DateTime DataHr { get; set; }

        public EntidadeBasica()
        {
            DataHr = DateTime.Now;
        }
    }
}
