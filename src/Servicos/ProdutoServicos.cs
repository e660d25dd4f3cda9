/*
 * Downloads the product list from the server and keeps it in the local Produto table, which
 * ConsultarVarios then filters. CarrinhoItem uses that method to find an item's Produto by Codigo.
 */
using QuaneTo.Banco;
using QuaneTo.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace QuaneTo.Servicos
{
    public class ProdutoServicos
    {
        Repositorio<Produto> _reposProduto;
        string EnderecoURL = "{0}/domperapi/rest/servermethods/retornaprodutos";

        public ProdutoServicos()
        {
            _reposProduto = new Repositorio<Produto>();
        }

        public async Task<bool> CarregarProdutos()
        {
            try
            {
                if (!await ConexaoServicos.TestaConexao())
                    return false;

                string novoEndereco = string.Format(this.EnderecoURL, QuaneTo.Servicos.ConfigServicos.Configuracoes().Endereco);

                List<Produto> lprodutos = new List<Produto>();

                using (HttpClient client = new HttpClient())
                {
                    using (HttpResponseMessage response = await client.GetAsync(novoEndereco))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            var re = await response.Content.ReadAsStringAsync();

                            // Parsing happens before the table is touched, so malformed JSON or a
                            // null body ends in false with the stored products intact.
                            lprodutos = JsonConvert.DeserializeObject<Produto[]>(re).ToList();
                        }
                        else
                            return false;
                    }
                }

                // A successful call replaces the whole table by deleting and then saving. An empty
                // array leaves it with no products.
                _reposProduto.DeleteAll();

                _reposProduto.SaveVarios(lprodutos);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads only the local copy; with no predicate, the null default is forwarded as is.
        /// </summary>
        public List<Produto> ConsultarVarios(System.Linq.Expressions.Expression<Func<Produto, bool>> predicate = null)
        {
            return _reposProduto.ConsultarVarios(predicate);
        }
    }
}
