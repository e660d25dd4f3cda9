// Stand-in for the restaurant's REST server: serves only the paths the app's services call, from
// the data file dados.json, and does the real work: it keeps the orders it receives, builds a
// table's or tab's summary from them, moves lines on a transfer and marks tables with lines as
// occupied. Orders are kept in memory while it runs.
using System.Text.Json.Nodes;

namespace QuaneTo.Servidor
{
    public static class ServidorRest
    {
        public static WebApplication Criar(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            // The fields keep the names the app's models give them.
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var app = builder.Build();

            var dados = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "dados.json")));
            var pedidos = new Pedidos(dados["produtos"].AsArray().Select(p => (string)p["Codigo"]));

            var rotas = app.MapGroup("/domperapi/rest/servermethods");
            rotas.MapGet("/validaconexao", () => Results.Ok());
            rotas.MapGet("/retornaconfig", () => dados["config"]);
            rotas.MapGet("/retornagrupos", () => dados["grupos"]);
            rotas.MapGet("/retornaprodutos", () => dados["produtos"]);
            rotas.MapGet("/retornaprodutoscomposicao", () => dados["produtoscomposicao"]);
            rotas.MapGet("/RetornaObsLcto", () => dados["observacoes"]);
            rotas.MapGet("/retornausuarios", () => dados["usuarios"]);
            rotas.MapGet("/retornamesas", () => new JsonArray(dados["mesas"].AsArray().Select(m =>
            {
                var mesa = m.DeepClone();
                if (pedidos.MesaOcupada((int)mesa["Codigo"]))
                    mesa["Status"] = "A";
                return mesa;
            }).ToArray()));
            rotas.MapGet("/retornaresumomesa/{mesa}", (int mesa) => pedidos.Resumo(l => l.Mesa == mesa));
            rotas.MapGet("/retornaresumocomanda/{comanda}", (double comanda) => pedidos.Resumo(l => l.Comanda == comanda));
            rotas.MapPost("/AlimentaPedidoVarios", (Pedido[] recebidos) =>
            {
                var retorno = pedidos.Receber(recebidos);
                return Results.Json(retorno, statusCode: retorno.StatusCode);
            });
            rotas.MapPost("/AlimentaObjetoTransferenciaUnica", (Transferencia transferencia) =>
                pedidos.Transferir(transferencia) ? Results.Ok() : Results.NotFound());

            return app;
        }
    }

    /// <summary>An order line as the app sends it.</summary>
    public class Pedido
    {
        public int Mesa { get; set; }
        public int MesaVinculada { get; set; }
        public double Comanda { get; set; }
        public string CodProduto { get; set; }
        public string NomeProduto { get; set; }
        public decimal Quant { get; set; }
        public decimal Preco { get; set; }
        public string Cancelado { get; set; }
        public string GUID { get; set; }
    }

    public class Transferencia
    {
        public int MesaOrigem { get; set; }
        public int ItemOrigem { get; set; }
        public int MesaDestino { get; set; }
        public int ComandaOrigem { get; set; }
    }

    public class HttpRetornoServidor
    {
        public int StatusCode { get; set; }
        public string ReasonPhrase { get; set; }
    }

    /// <summary>A stored line, serialized as the app's ResumoMesa.</summary>
    public class Linha
    {
        public int item { get; set; }
        public int Mesa { get; set; }
        public double Comanda { get; set; }
        public string GUID { get; set; }
        public string CodigoProduto { get; set; }
        public string ProdutoNome { get; set; }
        public decimal Quant { get; set; }
        public decimal Preco { get; set; }
        public decimal Total { get; set; }
        public string Cancelado { get; set; }
        public string Impresso { get; set; } = "N";
        public string Hora { get; set; }
    }

    public class Pedidos
    {
        readonly HashSet<string> _produtos;
        readonly List<Linha> _linhas = new List<Linha>();
        int _ultimoItem;

        public Pedidos(IEnumerable<string> produtos)
        {
            _produtos = new HashSet<string>(produtos);
        }

        /// <summary>
        /// Stores the lines under their table (Mesa, or MesaVinculada) and tab; a line whose GUID
        /// is stored already is not stored twice. An order with a product it doesn't know is
        /// refused whole.
        /// </summary>
        public HttpRetornoServidor Receber(Pedido[] recebidos)
        {
            lock (_linhas)
            {
                var desconhecido = recebidos.FirstOrDefault(p => !_produtos.Contains(p.CodProduto ?? ""));
                if (desconhecido != null)
                    return new HttpRetornoServidor { StatusCode = 400, ReasonPhrase = "Produto desconhecido: " + desconhecido.CodProduto };

                foreach (var pedido in recebidos.Where(p => string.IsNullOrEmpty(p.GUID) || !_linhas.Any(l => l.GUID == p.GUID)))
                {
                    _linhas.Add(new Linha
                    {
                        item = ++_ultimoItem,
                        Mesa = pedido.Mesa != 0 ? pedido.Mesa : pedido.MesaVinculada,
                        Comanda = pedido.Comanda,
                        GUID = pedido.GUID,
                        CodigoProduto = pedido.CodProduto,
                        ProdutoNome = pedido.NomeProduto,
                        Quant = pedido.Quant,
                        Preco = pedido.Preco,
                        Total = pedido.Quant * pedido.Preco,
                        Cancelado = string.IsNullOrEmpty(pedido.Cancelado) ? "N" : pedido.Cancelado,
                        Hora = DateTime.Now.ToString("HH:mm")
                    });
                }
                return new HttpRetornoServidor { StatusCode = 200, ReasonPhrase = "OK" };
            }
        }

        public List<Linha> Resumo(Func<Linha, bool> filtro)
        {
            lock (_linhas)
                return _linhas.Where(filtro).ToList();
        }

        public bool MesaOcupada(int mesa)
        {
            lock (_linhas)
                return _linhas.Any(l => l.Mesa == mesa);
        }

        /// <summary>
        /// Moves line ItemOrigem of MesaOrigem (of ComandaOrigem when MesaOrigem is 0) to
        /// MesaDestino; false when the origin holds no such line.
        /// </summary>
        public bool Transferir(Transferencia transferencia)
        {
            lock (_linhas)
            {
                var linha = _linhas.FirstOrDefault(l => l.item == transferencia.ItemOrigem &&
                    (transferencia.MesaOrigem != 0 ? l.Mesa == transferencia.MesaOrigem : l.Comanda == transferencia.ComandaOrigem));
                if (linha == null)
                    return false;

                linha.Mesa = transferencia.MesaDestino;
                if (transferencia.MesaOrigem == 0)
                    linha.Comanda = 0;
                return true;
            }
        }
    }
}
