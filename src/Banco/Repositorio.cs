using QuaneTo.Model;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaneTo.Banco
{
    /// <summary>
    /// Generic repository; each method opens a new Database and disposes it before returning, except
    /// between IniciarTransacao and its commit or rollback, where it works on the transaction's.
    /// </summary>
    public class Repositorio<T> : IRepositorio<T> where T : EntidadeBasica, new()
    {
        private SQLiteConnection _conexao;
        private Database _transacao;

        public Repositorio()
        { }

        public List<T> ConsultarVarios(System.Linq.Expressions.Expression<Func<T, bool>> predicate = null)
        {
            using (var banco = _transacao == null ? new Database() : null)
            {
                _conexao = (banco ?? _transacao).RetornConexao();

                var query = _conexao.Table<T>();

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
            using (var banco = _transacao == null ? new Database() : null)
            {
                _conexao = (banco ?? _transacao).RetornConexao();

                _conexao.Delete(entidade);
            }
        }

        public T ObterPorId(int id)
        {
            using (var banco = _transacao == null ? new Database() : null)
            {
                _conexao = (banco ?? _transacao).RetornConexao();

                // Returns null when no row has the id.
                return _conexao.Table<T>().Where(x => x.Id == id).FirstOrDefault();
            }
        }

        public void Save(T entidade)
        {
            using (var banco = _transacao == null ? new Database() : null)
            {
                _conexao = (banco ?? _transacao).RetornConexao();

                // Insert fills the auto-increment Id back into the entity.
                _conexao.Insert(entidade);
            }
        }

        public void Update(T entidade)
        {
            using (var banco = _transacao == null ? new Database() : null)
            {
                _conexao = (banco ?? _transacao).RetornConexao();

                _conexao.Update(entidade);
            }
        }

        public T Consultar(System.Linq.Expressions.Expression<Func<T, bool>> predicate = null)
        {
            using (var banco = _transacao == null ? new Database() : null)
            {
                _conexao = (banco ?? _transacao).RetornConexao();

                var query = _conexao.Table<T>();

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
            using (var banco = _transacao == null ? new Database() : null)
            {
                _conexao = (banco ?? _transacao).RetornConexao();

                _conexao.DeleteAll<T>();
            }
        }

        /// <summary>
        /// Each row is updated separately, so outside a transaction a failure midway leaves earlier
        /// rows updated.
        /// </summary>
        public void UpdateVarios(List<T> entidade)
        {
            using (var banco = _transacao == null ? new Database() : null)
            {
                _conexao = (banco ?? _transacao).RetornConexao();

                foreach (var item in entidade)
                {
                    _conexao.Update(item);
                }
            }
        }

        /// <summary>
        /// Rows are inserted one by one, so outside a transaction an exception partway keeps the
        /// earlier inserts.
        /// </summary>
        public void SaveVarios(List<T> entidade)
        {
            using (var banco = _transacao == null ? new Database() : null)
            {
                _conexao = (banco ?? _transacao).RetornConexao();

                foreach (var item in entidade)
                {
                    _conexao.Insert(item);
                }
            }
        }

        /// <summary>
        /// The transaction's connection stays open until CommitTransacao or RollbackTransacao, and
        /// this repository's calls in between use it.
        /// </summary>
        public void IniciarTransacao()
        {
            _transacao = new Database();
            _conexao = _transacao.RetornConexao();

            _conexao.BeginTransaction();
        }

        /// <summary>
        /// Commit runs on the transaction's connection, which is then closed.
        /// </summary>
        public void CommitTransacao()
        {
            using (var banco = _transacao)
            {
                _transacao = null;
                _conexao = banco.RetornConexao();

                _conexao.Commit();
            }
        }

        /// <summary>
        /// Rollback also runs on the transaction's connection, which is then closed.
        /// </summary>
        public void RollbackTransacao()
        {
            using (var banco = _transacao)
            {
                _transacao = null;
                _conexao = banco.RetornConexao();

                _conexao.Rollback();
            }
        }
    }
}
