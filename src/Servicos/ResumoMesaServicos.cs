/*
 * Fetches a live summary for one mesa or one comanda from the server and returns it without
 * storing it locally. The mesa code wins when both codes are non-zero. No connection, a
 * non-success status or any exception gives null, while a successful reply yields the parsed list,
 * which may be empty.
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

namespace QuaneTo.Servicos
{
    public class ResumoMesaServicos
    {
        Repositorio<ResumoMesa> _reposMesa;
        string EnderecoURL = "{0}/domperapi/rest/servermethods/retornaresumomesa/{1}";
        string EnderecoURLComanda = "{0}/domperapi/rest/servermethods/retornaresumocomanda/{1}";

        public ResumoMesaServicos()
        {
            _reposMesa = new Repositorio<ResumoMesa>();
        }

        public async Task<List<ResumoMesa>> CarregarResumoMesaAsync(int CodMesa, int CodComanda)
        {
            try
            {
                if (!await ConexaoServicos.TestaConexao())
                    return null;
                var novoEndereco = "";

                // CodMesa 5 with CodComanda 12 uses the mesa template with 5, and CodMesa 0 with
                // 12 uses the comanda template. With both zero the address stays empty, so the
                // request fails into the catch and null is returned.
                if(CodMesa != 0)
                    novoEndereco = string.Format(this.EnderecoURL, QuaneTo.Servicos.ConfigServicos.Configuracoes().Endereco, CodMesa);
                else if(CodComanda != 0)
                    novoEndereco = string.Format(this.EnderecoURLComanda, QuaneTo.Servicos.ConfigServicos.Configuracoes().Endereco, CodComanda);

                List<ResumoMesa> lmesas = new List<ResumoMesa>();

                using (HttpClient client = new HttpClient())
                {
                    using (HttpResponseMessage response = await client.GetAsync(novoEndereco))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            var re = await response.Content.ReadAsStringAsync();

                            lmesas = JsonConvert.DeserializeObject<ResumoMesa[]>(re).ToList();
                        }
                        else
                            return null;
                    }
                }

                return lmesas;
            }
            catch
            {
                return null;
            }
        }
    }
}
