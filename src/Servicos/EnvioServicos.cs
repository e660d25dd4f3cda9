/*
 * Sends finished carrinhos to the server as JSON and updates local state from the reply. For each
 * cart, EnviarVariosPedidosAsync turns every item not yet sent into a Pedido and posts them in one
 * request. On an accepted reply it marks those items ItemEnviado through the shared
 * CarrinhoServicos, and the callers delete the whole cart once no unsent item remains. A separate
 * path posts a Transferencia and reports only the HTTP outcome. Each send first checks
 * connectivity and turns exceptions into false.
 */
using QuaneTo.Banco;
using QuaneTo.Servicos;
using QuaneTo.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace QuaneTo.Servicos
{
    public class EnvioServicos
    {
        /// <summary>
        /// Shared by the sends to read carts and items, persist ItemEnviado and delete finished
        /// carts.
        /// </summary>
        CarrinhoServicos _carrinhoServ;
        string EnderecoURL = "{0}/domperapi/rest/servermethods/AlimentaPedidoUnico";
        /// <summary>
        /// {0} is filled with the configured Endereco on each send, so a changed setting applies to
        /// the next call.
        /// </summary>
        string EnderecoVariosURL = "{0}/domperapi/rest/servermethods/AlimentaPedidoVarios";
        string EnderecoURLTransferencia = "{0}/domperapi/rest/servermethods/AlimentaObjetoTransferenciaUnica";

        public EnvioServicos()
        {
            _carrinhoServ = new CarrinhoServicos();
        }

        /// <summary>
        /// Pending means Finalizado true and Enviado false. Carts are sent one after another. A
        /// cart is removed only when its send leaves no unsent items; otherwise it stays for a
        /// later call. Nothing is returned, so per-cart failures are silent.
        /// </summary>
        public async Task EnviarPedidosPendentesAsync()
        {
            foreach (var carrinho in _carrinhoServ.ConsultarVarios(x => x.Enviado == false && x.Finalizado == true))
            {
                var enviado = await EnviarVariosPedidosAsync(carrinho);

                if (enviado)
                {
                    _carrinhoServ.ExcluirCarrinhoCompleto(carrinho);
                }
            }        
        }

        /// <summary>
        /// Sends the given cart first. Only when that fully succeeds is the cart deleted and the
        /// remaining pending carts swept, so a failure here also skips the sweep.
        /// </summary>
        public async Task EnviarPedidoPendenteAsync(Carrinho carrinho)
        {
            var enviado = await EnviarVariosPedidosAsync(carrinho);

            if (enviado)
            {
                _carrinhoServ.ExcluirCarrinhoCompleto(carrinho);
                await EnviarPedidosPendentesAsync();
            }
        }

        /// <summary>
        /// True only when the transfer POST returned a success status.
        /// </summary>
        public async Task<bool> EnviarTransferencia(Transferencia transferencia)
        {
            return await this.EnviarTransferenciaAsync(transferencia);
        }

        private async Task<bool> EnviarPedidoAsync(Carrinho carrinho)
        {
            try
            {
                if (!await ConexaoServicos.TestaConexao())
                    return false;

                string novoEndereco = string.Format(this.EnderecoURL, ConfigServicos.Configuracoes().Endereco);
                List<Pedido> pedidos = new List<Pedido>();

                foreach (var caritem in carrinho.CarrinhoItem.Where(x => x.ItemEnviado == false))
                {
                    Pedido pedido = new Pedido();

                    if (ConfigServicos.Configuracoes().MesaFixa && ConfigServicos.Configuracoes().ComandaVariavel)
                    {
                        pedido.Mesa = carrinho.Mesa;
                        pedido.Comanda = carrinho.Comanda;
                    }
                    else if (ConfigServicos.Configuracoes().MesaFixa && ConfigServicos.Configuracoes().MesaVinculada)
                    {
                        pedido.MesaVinculada = carrinho.Mesa;
                        pedido.Comanda = carrinho.Comanda;
                    }
                    else if (ConfigServicos.Configuracoes().MesaFixa)
                    {
                        pedido.Mesa = carrinho.Mesa;
                    }
                    else
                    {
                        pedido.Comanda = carrinho.Comanda;
                    }

                    pedido.Pessoas = carrinho.NroPessoas;
                    pedido.Total = carrinho.Total;
                    pedido.CodProduto = caritem.CodProduto;
                    pedido.NomeProduto = caritem.NomeProduto;
                    pedido.Quant = caritem.Quant;
                    pedido.Preco = caritem.Preco;
                    pedido.Garcom = caritem.Garcom;
                    pedido.Cancelado = caritem.Cancelado;
                    pedido.Obs = string.IsNullOrEmpty(caritem.Obs) ? "" : caritem.Obs;

                    pedido.Composicao = string.IsNullOrEmpty(caritem.ComposicaoPadrao) ? null : caritem.ComposicaoPadrao;

                    pedido.Composicao += string.IsNullOrEmpty(pedido.Composicao)
                        ? (string.IsNullOrEmpty(caritem.ComposicaoExtra)
                        ? null
                        : caritem.ComposicaoExtra)
                        : (string.IsNullOrEmpty(caritem.ComposicaoExtra)
                        ? null
                        : Environment.NewLine + caritem.ComposicaoExtra);

                    pedido.Composicao = string.IsNullOrEmpty(pedido.Composicao) ? "" : pedido.Composicao;
                    pedido.SaidaImpressao = "0";
                    pedidos.Add(pedido);

                    bool testeEnvio = false;
                    HttpRetornoServidor retService = new HttpRetornoServidor();

                    using (HttpClient client = new HttpClient())
                    {
                        var content = new StringContent(JsonConvert.SerializeObject(pedido), Encoding.UTF8, "application/json");

                        var result = await client.PostAsync(novoEndereco, content);

                        testeEnvio = result.IsSuccessStatusCode;

                        var re = await result.Content.ReadAsStringAsync();

                        retService = JsonConvert.DeserializeObject<HttpRetornoServidor>(JsonConvert.DeserializeObject(re).ToString());
                    }

                    if (testeEnvio && retService.StatusCode == 200)
                    {
                        caritem.ItemEnviado = true;

                        _carrinhoServ.AtualizarCarrinhoItem(caritem);
                    }
                }

                int count = carrinho.CarrinhoItem.Where(x => x.ItemEnviado == false).ToList().Count;

                return count == 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true when the cart has no unsent items after the attempt. Items are marked only
        /// when the HTTP status is a success and the reply's StatusCode is 200, so one reply
        /// decides the whole batch. A cart whose items were all sent before, or that has none,
        /// posts an empty list and returns true whatever the reply, unless the request or the reply
        /// parsing throws.
        /// </summary>
        private async Task<bool> EnviarVariosPedidosAsync(Carrinho carrinho)
        {
            try
            {
                // When offline it returns false, and nothing is posted or marked.
                if (!await ConexaoServicos.TestaConexao())
                    return false;

                string novoEndereco = string.Format(this.EnderecoVariosURL, ConfigServicos.Configuracoes().Endereco);
                List<Pedido> pedidos = new List<Pedido>();

                // The CarrinhoItem getter queries the database on each access, so this loop and
                // the later checks read stored rows, not a cached list.
                foreach (var caritem in carrinho.CarrinhoItem.Where(x => x.ItemEnviado == false))
                {
                    Pedido pedido = new Pedido();

                    // The branch order decides which fields are sent. MesaFixa with
                    // ComandaVariavel sends Mesa and Comanda. Otherwise, MesaFixa with
                    // MesaVinculada sends the mesa number as MesaVinculada plus Comanda.
                    // Otherwise, MesaFixa alone sends Mesa, and with MesaFixa off only Comanda is
                    // sent. With all three settings true, the first branch wins and MesaVinculada
                    // keeps its default.
                    if (ConfigServicos.Configuracoes().MesaFixa && ConfigServicos.Configuracoes().ComandaVariavel)
                    {
                        pedido.Mesa = carrinho.Mesa;
                        pedido.Comanda = carrinho.Comanda;
                    }
                    else if (ConfigServicos.Configuracoes().MesaFixa && ConfigServicos.Configuracoes().MesaVinculada)
                    {
                        pedido.MesaVinculada = carrinho.Mesa;
                        pedido.Comanda = carrinho.Comanda;
                    }
                    else if (ConfigServicos.Configuracoes().MesaFixa)
                    {
                        pedido.Mesa = carrinho.Mesa;
                    }
                    else
                    {
                        pedido.Comanda = carrinho.Comanda;
                    }

                    pedido.Pessoas = carrinho.NroPessoas;
                    // Every Pedido carries the cart's Total, not the item's.
                    pedido.Total = carrinho.Total;
                    pedido.CodProduto = caritem.CodProduto;
                    pedido.NomeProduto = caritem.NomeProduto;
                    pedido.Quant = caritem.Quant;
                    pedido.Preco = caritem.Preco;
                    pedido.Garcom = caritem.Garcom;
                    pedido.Cancelado = caritem.Cancelado;
                    pedido.Obs = string.IsNullOrEmpty(caritem.Obs) ? "" : caritem.Obs;
                    pedido.GUID = caritem.GUID;

                    // A line break joins the two texts only when both are present. Padrao "A" with
                    // Extra "B" gives A, newline, B. Only Extra "B" gives B, and only Padrao "A"
                    // stays A. With neither, the result becomes an empty string below.
                    pedido.Composicao = string.IsNullOrEmpty(caritem.ComposicaoPadrao) ? null : caritem.ComposicaoPadrao;

                    pedido.Composicao += string.IsNullOrEmpty(pedido.Composicao)
                        ? (string.IsNullOrEmpty(caritem.ComposicaoExtra)
                        ? null
                        : caritem.ComposicaoExtra)
                        : (string.IsNullOrEmpty(caritem.ComposicaoExtra)
                        ? null
                        : Environment.NewLine + caritem.ComposicaoExtra);

                    pedido.Composicao = string.IsNullOrEmpty(pedido.Composicao) ? "" : pedido.Composicao;
                    pedido.SaidaImpressao = "0";

                    pedidos.Add(pedido);
                }

                bool testeEnvio = false;
                HttpRetornoServidor retService = new HttpRetornoServidor();

                using (HttpClient client = new HttpClient())
                {
                    // Allows 120 seconds for the whole batch, more than HttpClient's default of
                    // 100.
                    client.Timeout = TimeSpan.FromSeconds(120);

                    var content = new StringContent(JsonConvert.SerializeObject(pedidos), Encoding.UTF8, "application/json");

                    var result = await client.PostAsync(novoEndereco, content);

                    testeEnvio = result.IsSuccessStatusCode;
                    var re = await result.Content.ReadAsStringAsync();

                    // The reply is parsed twice: first into a generic JSON value, whose text is
                    // then parsed into HttpRetornoServidor, so a reply that is a JSON string
                    // wrapping the object also works. A body that parses to null makes ToString
                    // throw, which ends in false.
                    retService = JsonConvert.DeserializeObject<HttpRetornoServidor>(JsonConvert.DeserializeObject(re).ToString());
                }

                if (testeEnvio && retService.StatusCode == 200)
                {
                    // Marks and saves items one at a time. If a save throws, the items already
                    // saved stay marked and the method returns false.
                    foreach (var caritem in carrinho.CarrinhoItem.Where(x => x.ItemEnviado == false))
                    {
                        caritem.ItemEnviado = true;

                        _carrinhoServ.AtualizarCarrinhoItem(caritem);
                    }
                }

                // Re-read from the database, so only the stored flags count.
                return carrinho.CarrinhoItem.Where(x => x.ItemEnviado == false).ToList().Count == 0;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Only the status code matters here; the body is not read. Returns false when offline or
        /// when the request throws, including on a timeout.
        /// </summary>
        private async Task<bool> EnviarTransferenciaAsync(Transferencia transferencia)
        {
            try
            {
                if (!await ConexaoServicos.TestaConexao())
                    return false;

                string novoEndereco = string.Format(this.EnderecoURLTransferencia, ConfigServicos.Configuracoes().Endereco);

                var testeEnvio = false;

                using (HttpClient client = new HttpClient())
                {
                    var content = new StringContent(JsonConvert.SerializeObject(transferencia), Encoding.UTF8, "application/json");

                    var result = await client.PostAsync(novoEndereco, content);

                    testeEnvio = result != null && result.IsSuccessStatusCode;
                }

                return testeEnvio;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
