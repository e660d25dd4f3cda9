/*
 * Carries the HTTP status code and reason phrase returned by the server.
 */
namespace QuaneTo.Model
{
    public class HttpRetornoServidor
    {
        public int StatusCode { get; set; }

        public string ReasonPhrase { get; set; }
    }
}
