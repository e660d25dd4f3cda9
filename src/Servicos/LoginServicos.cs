/*
 * Keeps the last login as JSON under the LOGIN key of the app's Properties; SalvarLogin writes it
 * and Login reads it back.
 */
using QuaneTo.Banco;
using QuaneTo.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using Xamarin.Forms;

namespace QuaneTo.Servicos
{
    public static class LoginServicos
    {
        /// <summary>
        /// Returns an empty Usuario when the key is missing or holds null JSON, and returns null if
        /// reading or parsing throws.
        /// </summary>
        public static Usuario Login()
        {
            try
            {
                var user = new Usuario();

                if (Application.Current.Properties.ContainsKey("LOGIN"))
                {
                    user = JsonConvert.DeserializeObject<Usuario>(Application.Current.Properties["LOGIN"].ToString());
                }

                if (user != null)
                {
                    return user;
                }
                return new Usuario();
            }
            catch
            {
                return null;
            }
        }

        public static void SalvarLogin(Usuario usuario)
        {

            Application.Current.Properties["LOGIN"] = JsonConvert.SerializeObject(usuario);
        }
    }
}
