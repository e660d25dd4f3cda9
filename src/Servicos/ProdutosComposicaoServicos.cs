/*
 * Keeps the server's ProdutoComposicao rows in a local table. CarregarProdutosComposicao tests the
 * connection and GETs the JSON array. After a success status and a clean parse, it clears the
 * table and saves the whole list. Any other outcome, including a thrown exception, returns false.
 * ConsultarVarios filters the stored rows with an optional predicate.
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
    public class ProdutosComposicaoServicos
    {
        Repositorio<ProdutoComposicao> _reposProdutoComp;
        Repositorio<Produto> _reposProduto;
        string EnderecoURL = "{0}/domperapi/rest/servermethods/retornaprodutoscomposicao";

        public ProdutosComposicaoServicos()
        {
            _reposProdutoComp = new Repositorio<ProdutoComposicao>();
            _reposProduto = new Repositorio<Produto>();
        }

        public async Task<bool> CarregarProdutosComposicao()
        {
            try
            {
                if (!await ConexaoServicos.TestaConexao())
                    return false;

                string novoEndereco = string.Format(this.EnderecoURL, QuaneTo.Servicos.ConfigServicos.Configuracoes().Endereco);

                List<ProdutoComposicao> lpc = new List<ProdutoComposicao>();

                using (HttpClient client = new HttpClient())
                {
                    using (HttpResponseMessage response = await client.GetAsync(novoEndereco))
                    {
                        // A non-success status returns false from inside the using blocks, so the
                        // response and client are disposed and the table is left as it was.
                        if (response.IsSuccessStatusCode)
                        {
                            var re = await response.Content.ReadAsStringAsync();

                            lpc = JsonConvert.DeserializeObject<ProdutoComposicao[]>(re).ToList();
                        }
                        else
                            return false;
                    }
                }

                _reposProdutoComp.DeleteAll();

                _reposProdutoComp.SaveVarios(lpc);

                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Queries the local rows only; a null predicate is forwarded unchanged.
        /// </summary>
        public List<ProdutoComposicao> ConsultarVarios(System.Linq.Expressions.Expression<Func<ProdutoComposicao, bool>> predicate = null)
        {
            return _reposProdutoComp.ConsultarVarios(predicate);
        }
    }
}
