using QuaneTo.Model;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaneTo.Banco
{
    /// <summary>
    /// Generic repository; each method opens a new Database and disposes it before returning.
    /// </summary>
    public class Repositorio<T> : IRepositorio<T> where T : EntidadeBasica, new()
    {
        private SQLiteConnection _conexao;

        public Repositorio()
        { }

        public List<T> ConsultarVarios(System.Linq.Expressions.Expression<Func<T, bool>> predicate = null)
        {
            using (var banco = new Database())
            {
                _conexao = banco.RetornConexao();

                // This instance is replaced at once by Table<T>().
                var query = new TableQuery<T>(_conexao);

                query = _conexao.Table<T>();

                // With a null predicate every row is returned.
                if (predicate != null)
                {
                    query = query.Where(predicate);
                }

                return query.ToList();
            }
        }

        public void Delete(T entidade)
        {
            using (var banco = new Database())
            {
                _conexao = banco.RetornConexao();

                _conexao.Delete(entidade);
            }
        }

        public T ObterPorId(int id)
        {
            using (var banco = new Database())
            {
                _conexao = banco.RetornConexao();

                // Returns null when no row has the id.
                return _conexao.Table<T>().Where(x => x.Id == id).FirstOrDefault();
            }
        }

        public void Save(T entidade)
        {
            using (var banco = new Database())
            {
                _conexao = banco.RetornConexao();

                // Insert fills the auto-increment Id back into the entity.
                _conexao.Insert(entidade);
            }
        }

        public void Update(T entidade)
        {
            using (var banco = new Database())
            {
                _conexao = banco.RetornConexao();

                _conexao.Update(entidade);
            }
        }

        public T Consultar(System.Linq.Expressions.Expression<Func<T, bool>> predicate = null)
        {
            using (var banco = new Database())
            {
                _conexao = banco.RetornConexao();

                var query = new TableQuery<T>(_conexao);

                query = _conexao.Table<T>();

                if (predicate != null)
                {
                    query = query.Where(predicate);
                }

                // Returns the first match, or null if none.
                return query.FirstOrDefault();
            }
        }

        public void DeleteAll()
        {
            using (var banco = new Database())
            {
                _conexao = banco.RetornConexao();

                _conexao.DeleteAll<T>();
            }
        }

        /// <summary>
        /// Each row is updated separately with no transaction, so a failure midway leaves earlier
        /// rows updated.
        /// </summary>
        public void UpdateVarios(List<T> entidade)
        {
            using (var banco = new Database())
            {
                _conexao = banco.RetornConexao();

                foreach (var item in entidade)
                {
                    _conexao.Update(item);
                }
            }
        }

        /// <summary>
        /// Rows are inserted one by one, so an exception partway keeps the earlier inserts.
        /// </summary>
        public void SaveVarios(List<T> entidade)
        {
            using (var banco = new Database())
            {
                _conexao = banco.RetornConexao();

                foreach (var item in entidade)
                {
                    _conexao.Insert(item);
                }
            }
        }

        /// <summary>
        /// The transaction is begun on a connection that is disposed when this method returns, so
        /// it does not cover later calls that open their own connections.
        /// </summary>
        public void IniciarTransacao()
        {
            using (var banco = new Database())
            {
                _conexao = banco.RetornConexao();

                _conexao.BeginTransaction();
            }
        }

        /// <summary>
        /// Commit runs on a fresh connection opened just for this call.
        /// </summary>
        public void CommitTransacao()
        {
            using (var banco = new Database())
            {
                _conexao = banco.RetornConexao();

                _conexao.Commit();
            }
        }

        /// <summary>
        /// Rollback also runs on its own newly opened connection.
        /// </summary>
        public void RollbackTransacao()
        {
            using (var banco = new Database())
            {
                _conexao = banco.RetornConexao();

                _conexao.Rollback();
            }
        }
    }
}
