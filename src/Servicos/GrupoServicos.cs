/*
 * Keeps a local copy of the server's Grupo list. CarregarGrupos checks connectivity and downloads
 * the JSON array. Only after the download and parsing succeed does it delete every stored Grupo
 * and save the new ones. ConsultarVarios reads that local table.
 */
using QuaneTo.Banco;
using QuaneTo.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace QuaneTo.Servicos
{
    public class GrupoServicos
    {
       Repositorio<Grupo> _reposGrupo;
       string EnderecoURL = "{0}/domperapi/rest/servermethods/retornagrupos";

        public GrupoServicos()
        {
            _reposGrupo =  new Repositorio<Grupo>();
        }

        public async Task<bool> CarregarGrupos()
        {
            try
            {
                // Any failure before the delete, such as no connection, a non-success status or
                // bad JSON, returns false and leaves the stored rows untouched.
                if (!await ConexaoServicos.TestaConexao())
                    return false;

                string novoEndereco = string.Format(this.EnderecoURL, QuaneTo.Servicos.ConfigServicos.Configuracoes().Endereco);

                List<Grupo> lgrupos = new List<Grupo>();

                using (HttpClient client = new HttpClient())
                {
                    using (HttpResponseMessage response = await client.GetAsync(novoEndereco))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            var re = await response.Content.ReadAsStringAsync();

                            // A body of null deserializes to null, so ToList throws and the catch
                            // returns false.
                            lgrupos = JsonConvert.DeserializeObject<Grupo[]>(re).ToList();
                        }
                        else
                            return false;                
                    }                    
                }

                _reposGrupo.DeleteAll();

                _reposGrupo.SaveVarios(lgrupos);

                return true;
            }
            catch
            {
                return false;
            }
        }

        public List<Grupo> ConsultarVarios()
        {
            // Reads only the local table, so it reflects the last successful CarregarGrupos.
            return _reposGrupo.ConsultarVarios(null);

        }
    }
}
