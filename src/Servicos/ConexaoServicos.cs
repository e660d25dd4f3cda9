/*
 * Checks whether the backend answers by sending a GET to a fixed path under the address read from
 * the local configuration. It returns true only for a success status code. A non-success status, a
 * timeout or any exception returns false.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace QuaneTo.Servicos
{
    public static class ConexaoServicos
    {
        /// <summary>
        /// Método que faz a verificação da conexão do aparelho com o backend.
        /// </summary>
        /// <returns></returns>
        public static async Task<bool> TestaConexao()
        {
            try
            {
                string request = "{0}/domperapi/rest/servermethods/validaconexao";

                string novoEndereco = string.Format(request, ConfigServicos.Configuracoes().Endereco);

                using (var client = new HttpClient())
                {
                    // The five-second limit bounds the wait; when it runs out the call throws, and
                    // the catch turns that into false.
                    client.Timeout = TimeSpan.FromMilliseconds(5000);

                    using (var response = await client.GetAsync(novoEndereco))
                    {
                        if (response.IsSuccessStatusCode)
                            return true;
                        else
                            return false;
                    }
                }
            }catch(Exception e)
            {
                e.ToString();
                return false;
            }

        }

    }
}
