/*
 * Opens a SQLite connection at the path the platform's ICaminho gives for "dbquaneto.sqlite" and
 * creates the app's tables on it. Callers reach the connection through RetornConexao and close it
 * by disposing the instance. Repositorio opens one per call, or keeps one open for a transaction.
 */
using QuaneTo.Model;
using SQLite;
using System;
using Xamarin.Forms;

namespace QuaneTo.Banco
{
    public class Database : IDisposable
    {
        private SQLiteConnection _conexao;

        public Database()
        {
            try
            {
                var caminho = DependencyService.Get<ICaminho>().ObterCaminho("dbquaneto.sqlite");

                _conexao = new SQLiteConnection(caminho);

                //Criar tabelas
                _conexao.CreateTable<Carrinho>(); 
                _conexao.CreateTable<CarrinhoItem>();
                _conexao.CreateTable<CarrinhoItemComposicao>();
                _conexao.CreateTable<Produto>();
                _conexao.CreateTable<ProdutoComposicao>();
                _conexao.CreateTable<Usuario>();
                _conexao.CreateTable<Grupo>();
                _conexao.CreateTable<ObservacaoLcto>();
                _conexao.CreateTable<Mesa>();
                _conexao.CreateTable<Config>();
            }
            catch (Exception ex)
            {
                ex.ToString();
                // The exception is rethrown unchanged, so a failed path lookup or table creation
                // reaches whoever constructed the Database.
                throw;
            }
        }

        public void Dispose()
        {
            _conexao.Dispose();
        }

        public SQLiteConnection RetornConexao()
        {
            return _conexao;
        }
    }
}
