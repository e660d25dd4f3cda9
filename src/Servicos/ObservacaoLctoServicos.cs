/*
 * Caches the server's ObservacaoLcto entries locally. CarregarObsLcto fetches them as a JSON
 * array. Once the status is a success and parsing has worked, it replaces every stored entry with
 * the downloaded ones. No connection, an error status or an exception gives false.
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
    public class ObservacaoLctoServicos
    {
        Repositorio<ObservacaoLcto> _reposObsLcto;
        string EnderecoURL = "{0}/domperapi/rest/servermethods/RetornaObsLcto";

        public ObservacaoLctoServicos()
        {
            _reposObsLcto = new Repositorio<ObservacaoLcto>();
        }

        public async Task<bool> CarregarObsLcto()
        {
            try
            {
                if (!await ConexaoServicos.TestaConexao())
                    return false;

                string novoEndereco = string.Format(this.EnderecoURL, QuaneTo.Servicos.ConfigServicos.Configuracoes().Endereco);

                List<ObservacaoLcto> lobs = new List<ObservacaoLcto>();

                using (HttpClient client = new HttpClient())
                {
                    using (HttpResponseMessage response = await client.GetAsync(novoEndereco))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            var re = await response.Content.ReadAsStringAsync();

                            lobs = JsonConvert.DeserializeObject<ObservacaoLcto[]>(re).ToList();
                        }
                        else
                            return false;
                    }
                }

                // The old entries are removed only here, after a good download, so earlier
                // failures keep them. A null body throws at ToList before this point.
                _reposObsLcto.DeleteAll();

                _reposObsLcto.SaveVarios(lobs);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Queries the local table only and passes the optional filter straight to the repository;
        /// callers may omit it, leaving it null.
        /// </summary>
        public List<ObservacaoLcto> ConsultarVarios(System.Linq.Expressions.Expression<Func<ObservacaoLcto, bool>> predicate = null)
        {
            return _reposObsLcto.ConsultarVarios(predicate);
        }
    }
}
