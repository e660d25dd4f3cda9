/*
 * Contract for storing EntidadeBasica types: lookup by Id, queries where a null predicate means no
 * filter, single and batch insert, update and delete, and transactions that callers begin and then
 * commit or roll back.
 */
using QuaneTo.Model;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace QuaneTo.Banco
{
    public interface IRepositorio<T> where T : EntidadeBasica, new()
    {
        T ObterPorId(int id);

        List<T> ConsultarVarios(Expression<Func<T, bool>> predicate = null);

        T Consultar(Expression<Func<T, bool>> predicate = null);

        void Save(T entidade);

        void SaveVarios(List<T> entidade);

        void Update(T entidade);

        void UpdateVarios(List<T> entidade);

        void Delete(T entidade);

        void DeleteAll();

        void IniciarTransacao();

        void CommitTransacao();

        void RollbackTransacao();
    }
}
