using QuaneTo.Banco;
using QuaneTo.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;

namespace QuaneTo.Servicos
{
    /// <summary>
    /// Service for the local order tab: the cart, its items and each item's ingredient and extra
    /// choices. At most one cart is expected to be open (Finalizado false) at a time, since lookups
    /// take the first open one.
    /// </summary>
    public class CarrinhoServicos
    {
        //Acesso Repositorio:
        private Usuario usuario;
        private Carrinho _carrinho;
        private CarrinhoItem _carrinhoItem;
        private CarrinhoItemComposicao _carrinhoItemComp;
        private List<CarrinhoItemComposicao> ListaComp;

        private Repositorio<Carrinho> _reposCarrinho;
        private Repositorio<CarrinhoItem> _reposCarrinhoItem;
        private Repositorio<CarrinhoItemComposicao> _reposCarrinhoItemComp;

        

        #region Carrinho

        public CarrinhoServicos()
        {
            // The logged-in user is read once here; IniciarItem uses its linked waiter code for
            // every item made by this instance.
            usuario = LoginServicos.Login();
            _reposCarrinho = new Repositorio<Carrinho>();
            _reposCarrinhoItem = new Repositorio<CarrinhoItem>();
            _reposCarrinhoItemComp = new Repositorio<CarrinhoItemComposicao>();
        }        
        /// <summary>
        /// Inicia o carrinho, caso ele já existe e seu status sela aberto ele retorna o pedido que ja exite caso  nao exista ele inica um carrinho novo
        /// </summary>
        /// <param name="comanda"></param>
        /// <param name="mesa"></param>
        /// <param name="nropessoas"></param>
        /// <returns></returns>
        public Carrinho IniciaCarrinho(Carrinho carrinho, double comanda = 0, int mesa = 0, int nropessoas = 0)
        {

            // With no cart passed in, the open cart is reused so a waiter returning to the screen
            // continues the same order.
            if(carrinho == null)
                carrinho = _reposCarrinho.Consultar(x => x.Finalizado == false);
            
            // Table, guest count and ticket number apply only when a new cart is created; an
            // existing open cart keeps its own values.
            if (carrinho == null)
            {
                carrinho = new Carrinho();
                carrinho.Comanda = comanda;
                carrinho.Mesa = mesa;
                carrinho.NroPessoas = nropessoas;
                carrinho.Finalizado = false;
                carrinho.Enviado = false;
                _reposCarrinho.Save(carrinho);
            }

            return carrinho;
        }

        /// <summary>
        /// Limpa do aparelho todas as informações do carrinho com satus aberto
        /// </summary>
        public void LimparCarrinhoAberto()
        {
            // Deletes every open cart, its items and their compositions; finished carts are kept.
            var ListCarrinho = _reposCarrinho.ConsultarVarios(x => x.Finalizado == false);
            foreach(var car in ListCarrinho)
            {
                _reposCarrinho.Delete(car);
                
                var ListItem = _reposCarrinhoItem.ConsultarVarios(a => a.CarrinhoId == car.Id);
                foreach(var item in ListItem)
                {
                    _reposCarrinhoItem.Delete(item);
                    // Compositions are found by item Id, which stays on the in-memory item after
                    // its row is deleted, so the order here does not matter.
                    LimparComposicao(item);
                }
                
            }

        }
        /// <summary>
        /// Exclui o carrinho e seus itens
        /// </summary>
        /// <param name="car"></param>
        public void ExcluirCarrinhoCompleto(Carrinho car)
        {
            // Compositions go before each item and items before the cart, so no child row is left
            // pointing at a deleted parent.
            var ListItem = _reposCarrinhoItem.ConsultarVarios(x => x.CarrinhoId == car.Id);
            foreach(var item in ListItem)
            {
                LimparComposicao(item);
                _reposCarrinhoItem.Delete(item);
            }
            _reposCarrinho.Delete(car);
        }
        /// <summary>
        /// Busca Itens no carrinho de acordo com o filtro passado
        /// </summary>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public Carrinho BuscarCarrinho(System.Linq.Expressions.Expression<Func<Carrinho, bool>> predicate = null)
        {
            return _reposCarrinho.Consultar(predicate);
        }
        /// <summary>
        /// Totaliza o carrinho 
        /// </summary>
        /// <param name="car"></param>
        /// <param name="listaItem"></param>
        /// <returns></returns>
        public Carrinho TotalizaCarrinho(Carrinho car, List<CarrinhoItem> listaItem)
        {
            var totalCarrinho = 0.00M;
                        
            // Sums the stored item totals, e.g. items of 30.00 and 12.50 give 42.50. Each item is
            // also written back, so edits made on the list in memory are saved. An empty list sets
            // the total to 0.
            foreach(var item in listaItem)
            {
                totalCarrinho = totalCarrinho + item.Total; 
                _reposCarrinhoItem.Update(item);
            }

            car.Total = totalCarrinho;  
            _reposCarrinho.Update(car);
            return car;
        }
        /// <summary>
        /// Seta o Carrinho como Finalizado, Total da Conta e Salva
        /// </summary>
        /// <param name="car"></param>
        /// <returns></returns>
        public Carrinho FinalizarCarrinho(Carrinho car, List<CarrinhoItem> listaItem)
        {
            // The total is computed before the cart is marked finished, so a closed cart always
            // carries the sum of the list passed in.
            TotalizaCarrinho(car, listaItem);
            car.Finalizado = true;
            _reposCarrinho.Update(car);
            return car;
        }
        /// <summary>
        /// Consulta o carrinho aberto se exitir, para procurar pedidos entre um intervalo de data e o (status finalizado) false(aberto) true(enviado para o servidor) para enviar a comanda em aberto 
        /// </summary>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public List<Carrinho> ConsultarVarios(System.Linq.Expressions.Expression<Func<Carrinho, bool>> predicate = null)
        {
            return _reposCarrinho.ConsultarVarios(predicate);
        }

        #endregion
        #region CarrinhoItem        
        /// <summary>
        /// Adiciona o item ao carrinho caso o mesmo ainda não exita 
        /// </summary>
        /// <param name="produto"></param>
        /// <returns></returns>
        public CarrinhoItem IniciarItem(Produto produto)
        {
            try
            {
                _carrinhoItem = new CarrinhoItem();
                _carrinhoItem.CodProduto = produto.Codigo;
                // The waiter is set only when the user has a linked waiter code above zero;
                // otherwise the field keeps its default.
                if(usuario.CodGarcomVinc > 0)
                _carrinhoItem.Garcom = usuario.CodGarcomVinc;
                _carrinhoItem.NomeProduto = produto.Nome;
                // Throws when no cart is open; the catch then returns null, so a cart must be
                // started before adding items.
                _carrinhoItem.CarrinhoId = _reposCarrinho.Consultar(x => x.Finalizado == false).Id;
                _carrinhoItem.Preco = produto.Preco;
                _carrinhoItem.Quant = 1;
                // The GUID is stored without dashes, 32 hex characters.
                _carrinhoItem.GUID = Guid.NewGuid().ToString().Replace("-", "");
                // A newly created item always has Id 0 here, so it is always inserted.
                if(_carrinhoItem.Id != 0)
                {
                    _reposCarrinhoItem.Update(_carrinhoItem);
                }else
                {
                    _reposCarrinhoItem.Save(_carrinhoItem);
                }
               return _carrinhoItem;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Finaliza o item no carrinho 
        /// </summary>
        /// <param name="carrinhoItem"></param>
        /// <param name="quantidade"></param>
        /// <returns></returns>
        public CarrinhoItem FinalizaItem(CarrinhoItem carrinhoItem, int quantidade)
        {
            if (carrinhoItem == null)
            {
                // With no item passed in, the single unfinished item is used, which is the one the
                // waiter is still editing.
                _carrinhoItem = _reposCarrinhoItem.Consultar(x => x.ItemFinalizado == false);
            }else
            {
                _carrinhoItem = carrinhoItem;
            }
           
            _carrinhoItem.Quant     = quantidade;
            _carrinhoItem.ItemFinalizado = true;
            _carrinhoItem.ItemEnviado = false;
            // Total is quantity times unit price, e.g. 3 x 8.50 = 25.50. Preco already includes
            // paid extras from AddComposicao.
            _carrinhoItem.Total     = _carrinhoItem.Quant * _carrinhoItem.Preco;
            _reposCarrinhoItem.Update(_carrinhoItem);

            // Relies on the Carrinho navigation and its item list being loaded on the item; the
            // cart total is refreshed after every finished item.
            TotalizaCarrinho(_carrinhoItem.Carrinho, _carrinhoItem.Carrinho.CarrinhoItem);

            return _carrinhoItem;
        }
        /// <summary>
        /// Adiciona  Composição / Adicional no item e calcula o preço de acordo com a complementação
        /// </summary>
        /// <param name="carrinhoItem"></param>
        /// <param name="Lista"></param>
        /// <returns></returns>
        public CarrinhoItem AddComposicao(CarrinhoItem carrinhoItem, List<CarrinhoItemComposicao> Lista)
        {
            try
            {

                var ValorCalculado = 0.00M;
                if (carrinhoItem == null)
                {
                    _carrinhoItem = _reposCarrinhoItem.Consultar(x => x.ItemFinalizado == false);
                }else
                {
                    _carrinhoItem = carrinhoItem;
                }
                var Text = "";

                // The first entry decides the kind of the whole list: "C" means standard
                // ingredients and "S" means paid extras. An empty list throws and the method
                // returns null.
                if (Lista.FirstOrDefault().TipoComposicao == "C")
                    Text = "S/";
                else
                    Text = "C/";

                foreach(var item in Lista)
                {
                   
                    // Only checked paid extras add to the price, each as price times chosen
                    // quantity, e.g. 2.00 x 2 + 3.00 x 1 = 7.00.
                    if (Lista.FirstOrDefault().TipoComposicao == "S" && item.IsChecked == true)
                    {
                        ValorCalculado += item.precoProdComposicao * item.qtdComposicaoEscolhida;

                    }
                }

                _reposCarrinhoItemComp.UpdateVarios(Lista);

                // The price is rebuilt from the product's base price and the extras each time, so
                // calling this again does not add them twice; a "C" list leaves the extras' price.
                if (Lista.FirstOrDefault().TipoComposicao == "S")
                    _carrinhoItem.Preco = _carrinhoItem.Produto.Preco + ValorCalculado;

                if(Lista.FirstOrDefault().TipoComposicao == "C")
                {
                    // For standard ingredients the unchecked ones are the removed ones, one per
                    // line as "S/name".
                    _carrinhoItem.ComposicaoPadrao = string.Join($"{Environment.NewLine}", Lista.ToArray().Where(a => a.IsChecked != true).Select(x => Text + x.nomeProdComposicao));
                }else
                {
                    // Checked extras are listed one per line as "C/name quantity".
                    _carrinhoItem.ComposicaoExtra = string.Join($"{Environment.NewLine}", Lista.ToArray().Where(a => a.IsChecked == true).Select(x => Text + x.nomeProdComposicao + " " + x.qtdComposicaoEscolhida));
                }

                _reposCarrinhoItem.Update(_carrinhoItem);



                return _carrinhoItem;
            }
            catch(Exception e)
            {
                e.ToString();
                return null;
            }
        }
        /// <summary>
        /// Adiciona Observação para o item do carrinho
        /// </summary>
        /// <param name="carrinhoItem"></param>
        /// <param name="obs"></param>
        /// <param name="obsDigitada"></param>
        /// <returns></returns>
        public CarrinhoItem AddObservacao(CarrinhoItem carrinhoItem, string obs, string obsDigitada = null)
        {
          
            if (carrinhoItem == null)
            {
                _carrinhoItem = _reposCarrinhoItem.Consultar(x => x.ItemFinalizado == false);
            }else
            {
                _carrinhoItem = carrinhoItem;
            }

            // The chosen observation always replaces the previous one. Typed text goes on a new
            // line after it, or stands alone when no observation was chosen.
            _carrinhoItem.Obs = obs;
            if(!string.IsNullOrEmpty(_carrinhoItem.Obs) && !string.IsNullOrEmpty(obsDigitada))
            {
                _carrinhoItem.Obs =  _carrinhoItem.Obs + $"{Environment.NewLine}" + obsDigitada;
            }else if (!string.IsNullOrEmpty(obsDigitada))
            {
                _carrinhoItem.Obs = obsDigitada;
            }

            _reposCarrinhoItem.Update(_carrinhoItem);

            return _carrinhoItem;
        }
        /// <summary>
        /// busca os itens que estão no carrinho, de acordo com o filtro passado 
        /// </summary>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public List<CarrinhoItem> ConsultarItem(System.Linq.Expressions.Expression<Func<CarrinhoItem, bool>> predicate = null)
        {
            return _reposCarrinhoItem.ConsultarVarios(predicate);
        }
        /// <summary>
        /// Limpa os itens abertos
        /// </summary>
        public void LimparItensAbertos()
        {
            var ListCarrinhoItem = _reposCarrinhoItem.ConsultarVarios(x => x.ItemFinalizado == false);

            foreach (var item in ListCarrinhoItem)
            {
                // Only unfinished items are deleted, together with their compositions.
                _reposCarrinhoItem.Delete(item);
                LimparComposicao(item);

            }
        }
        /// <summary>
        /// Pesquisa se existe item no carrinho de acordo com o filtro passsado 
        /// </summary>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public CarrinhoItem BuscarCarrinhoItem(System.Linq.Expressions.Expression<Func<CarrinhoItem, bool>> predicate = null)
        {
            return _reposCarrinhoItem.Consultar(predicate);
        }
        /// <summary>
        /// Atualiza o item modificado no banco 
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public CarrinhoItem AtualizarCarrinhoItem(CarrinhoItem item)
        {
            _reposCarrinhoItem.Update(item);
            return item;
        }
        /// <summary>
        /// exclui o item do carrinho
        /// </summary>
        /// <param name="item"></param>
        public void ExcluirItem(CarrinhoItem item)
        {
            // The item row is deleted together with its compositions.
            _reposCarrinhoItem.Delete(item);
            LimparComposicao(item);
        }
        /// <summary>
        /// Excliui o item pendente, parametro que salva o item no carrinho para caso o vendedor acidentalmente saia no pedido e depois entre novamente no carrinho ainda contem o pedido inacabado 
        /// </summary>
        public void ExcluirItemPendente()
        {
            // Only one unfinished item is removed, together with its compositions.
            var item = _reposCarrinhoItem.Consultar(x => x.ItemFinalizado == false);
            if (item != null)
            {
                _reposCarrinhoItem.Delete(item);
                LimparComposicao(item);
            }
        }
        #endregion
        #region CarrinhoItemComposicao
        /// <summary>
        /// Inicializa os itens que serão combinados com os itens do carrinho 
        /// </summary>
        /// <param name="carrinhoItem"></param>
        /// <param name="tipoComposicao"></param>
        /// <returns></returns>
        public List<CarrinhoItemComposicao> InicializaComposicaoCarrinhoItem(CarrinhoItem carrinhoItem, string tipoComposicao)
        {
            try
            {
                _carrinhoItem = carrinhoItem;
                ListaComp = new List<CarrinhoItemComposicao>();
                // Uses the product's composition entries of the given kind ("C" or "S"); this
                // needs the Produto navigation to be loaded on the item.
                List<ProdutoComposicao> composicoesProduto = carrinhoItem.Produto.ProdutoComposicao.Where(x => x.tipoProdComposicao == tipoComposicao).ToList();

                foreach (var prodComp in composicoesProduto)
                {
                    _carrinhoItemComp = new CarrinhoItemComposicao();
                    _carrinhoItemComp.CarrinhoItemId = _carrinhoItem.Id;
                    _carrinhoItemComp.produtoComposicao = prodComp.produtoComposicao;
                    _carrinhoItemComp.nomeProdComposicao = prodComp.nomeProdComposicao;
                    _carrinhoItemComp.precoProdComposicao = prodComp.precoProdComposicao;
                    _carrinhoItemComp.qtdProdComposicao = prodComp.qtdProdComposicao;
                    _carrinhoItemComp.TipoComposicao = prodComp.tipoProdComposicao;
                    _carrinhoItemComp.CodGrupoProduto = prodComp.CodGrupoProduto;
                    // Standard ingredients start checked, meaning included; extras start
                    // unchecked.
                    _carrinhoItemComp.IsChecked = prodComp.tipoProdComposicao == "C";
                    ListaComp.Add(_carrinhoItemComp);
                    _carrinhoItem.CarrinhoItemComposicao.Add(_carrinhoItemComp);
                }

                // The rows are saved with the item's Id, so the item must already be saved.
                // Calling this twice creates duplicate rows.
                _reposCarrinhoItemComp.SaveVarios(ListaComp);
                _reposCarrinhoItem.Update(_carrinhoItem);

                return ListaComp;
            }
            catch
            {
                return null;
            }
        }

        public List<CarrinhoItemComposicao> ConsultarItemComposicao(System.Linq.Expressions.Expression<Func<CarrinhoItemComposicao, bool>> predicate = null)
        {
            return _reposCarrinhoItemComp.ConsultarVarios(predicate);
        }

        public void AtualizarComposicao(CarrinhoItemComposicao carrinhoItemComposicao)
        {
            _reposCarrinhoItemComp.Update(carrinhoItemComposicao);
        }

        private void LimparComposicao(CarrinhoItem carItem)
        {

            var ListCarrinhoItemComp = _reposCarrinhoItemComp.ConsultarVarios(x => x.CarrinhoItemId == carItem.Id);

            foreach (var compo in ListCarrinhoItemComp)
            {
                _reposCarrinhoItemComp.Delete(compo);
            }
        }

        #endregion
    }
}
