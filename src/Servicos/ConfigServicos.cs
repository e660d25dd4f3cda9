/*
 * Reads and writes the app's stored configuration, and fetches a newer one from the backend.
 * CarregarConfig first probes the server through ConexaoServicos.TestaConexao and returns null at
 * once if the probe fails. Otherwise it deserializes the JSON reply into a Config. The server
 * address comes from the stored record, returned by Configuracoes, which gives the first stored
 * row, an empty Config when there is none, or null when the read throws. SalvarConfiguracoes
 * replaces all rows with one, so AtualizaDtHrUltAtualizacao's read, modify and save keeps a single
 * row.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using QuaneTo.Banco;
using QuaneTo.Model;
using Xamarin.Forms;
using SQLite;

namespace QuaneTo.Servicos
{
    public static class ConfigServicos
    {
        /// <summary>
        /// Carrega as configuração pegando no banco da Quasatra
        /// </summary>
        /// <returns></returns>
        public async static Task<Config> CarregarConfig()
        {
            try 
            {
                var request = "{0}/domperapi/rest/servermethods/retornaconfig";

                string novoEndereco = string.Format(request, Configuracoes().Endereco);

                if (await ConexaoServicos.TestaConexao() == false)
                {
                    return null;
                }

                using (var client = new HttpClient())
                {                   
                    using (var response = await client.GetAsync(novoEndereco))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            // Ler return
                            var json = await response.Content.ReadAsStringAsync();

                            //converte o json
                            var config = JsonConvert.DeserializeObject<Config>(json);
                            // Overwrites whatever address the reply holds with the stored one, so
                            // saving this config keeps the address the app used to reach the
                            // server.
                            config.Endereco = Configuracoes().Endereco;

                            return config;
                        }

                        return null;
                    }
                }
            }catch
            {
                return null;
            }
        }
        /// <summary>
        /// Configurações do Banco Local 
        /// </summary>
        /// <returns></returns>
        public static Config Configuracoes()
        {
            try
            {
                var repositorio = new Repositorio<Config>();
                var configuracoes = repositorio.ConsultarVarios().ToList().FirstOrDefault();

                if (configuracoes != null)
                    return configuracoes;

                return new Config();
            }
            catch
            {
                return null;
            }
        }

        public static void SalvarConfiguracoes(Model.Config confg)
        {
            var _reposConfig = new Repositorio<Config>();
            // Clearing the table before saving leaves exactly one row, which Configuracoes depends
            // on when it takes the first.
            _reposConfig.DeleteAll();
            _reposConfig.Save(confg);
        }

        public static void AtualizaDtHrUltAtualizacao()
        {
            var config = ConfigServicos.Configuracoes();
            config.DtHrUltAtualizacao = DateTime.Now;
            ConfigServicos.SalvarConfiguracoes(config);
        }
    }
}
