/*
 * Copies the server's Usuario list into a local table and checks credentials against it.
 * CarregarUsuario downloads the JSON array. After a success status and a clean parse, it deletes
 * all stored users and saves each one individually. ConsultarPorLoginSenha then matches against
 * that local copy, so it works offline once a load has succeeded.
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
    public class UsuarioServicos
    {
        Repositorio<Usuario> _reposusuario;
        string EnderecoURL = "{0}/domperapi/rest/servermethods/retornausuarios";

        public UsuarioServicos()
        {
            _reposusuario =  new Repositorio<Usuario>();
        }

        public async Task<bool> CarregarUsuario()
        {
            try
            {
                if (!await ConexaoServicos.TestaConexao())
                    return false;

                string novoEndereco = string.Format(this.EnderecoURL, QuaneTo.Servicos.ConfigServicos.Configuracoes().Endereco);

                List<Usuario> lusuario = new List<Usuario>();

                using (HttpClient client = new HttpClient())
                {
                    using (HttpResponseMessage response = await client.GetAsync(novoEndereco))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            var re = await response.Content.ReadAsStringAsync();

                            lusuario = JsonConvert.DeserializeObject<Usuario[]>(re).ToList();
                        }
                        else
                            return false;
                    }
                }

                // Runs only after a good download, so failures keep the previous users.
                _reposusuario.DeleteAll();

                foreach (var item in lusuario)
                {
                    _reposusuario.Save(item);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Both Login and Senha must equal the stored values. usuario must not be null, since its
        /// fields are read inside the query.
        /// </summary>
        public Usuario ConsultarPorLoginSenha(Usuario usuario)
        {
            return _reposusuario.Consultar(x => x.Login == usuario.Login && x.Senha == usuario.Senha);
        }        
    }
}
