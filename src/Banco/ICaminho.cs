/*
 * Platform hook that turns a database file name into a full path.
 */
using Xamarin.Forms;

namespace QuaneTo.Banco
{
    public interface ICaminho
    {
        string ObterCaminho(string NomeArquivoBanco);
    }
}
