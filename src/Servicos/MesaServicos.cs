/*
 * Mirrors the server's Mesa list into a local table and queries it. CarregarMesas downloads the
 * JSON array. Only when the status is a success and the body parses does it clear the table and
 * save the new rows in one batch; otherwise it returns false.
 */
using QuaneTo.Banco;
using QuaneTo.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace QuaneTo.Servicos
{
    public class MesaServicos
    {
        Repositorio<Mesa> _reposMesa;
        string EnderecoURL = "{0}/domperapi/rest/servermethods/retornamesas";

        public MesaServicos()
        {
            _reposMesa = new Repositorio<Mesa>();
        }

        public async Task<bool> CarregarMesas()
        {
            try
            {
                if (!await ConexaoServicos.TestaConexao())
                    return false;

                string novoEndereco = string.Format(this.EnderecoURL, QuaneTo.Servicos.ConfigServicos.Configuracoes().Endereco);

                List<Mesa> lmesas = new List<Mesa>();

                using (HttpClient client = new HttpClient())
                {
                    using (HttpResponseMessage response = await client.GetAsync(novoEndereco))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            var re = await response.Content.ReadAsStringAsync();

                            lmesas = JsonConvert.DeserializeObject<Mesa[]>(re).ToList();
                        } 
                        else
                            return false;
                    }
                }

                // Clearing happens after the download, so a failed request keeps the previous
                // mesas. An empty array from the server leaves the table empty.
                _reposMesa.DeleteAll();

                _reposMesa.SaveVarios(lmesas);

                return true;
            }
            catch
            {
                return false;
            }
        }

        public List<Mesa> ConsultarVarios()
        {
            return _reposMesa.ConsultarVarios(null);
        }

        /// <summary>
        /// Looks up the local copy by Codigo, so it sees only the mesas stored by the last
        /// successful load.
        /// </summary>
        public Mesa ConsultarPorCodigo(int codigo)
        {
            return _reposMesa.Consultar(x => x.Codigo == codigo);
        }
    }
}
