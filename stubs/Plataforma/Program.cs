// The start program of the platform stand-in: creates the real App, prints the pages as they
// appear and runs until its standard input closes; then the app goes to sleep, which stores its
// properties. The data folder is QUANETO_DADOS, or the current folder.
// Each input line is a touch on the visible page, made on its view model:
//   Nome=valor        types valor into the field bound to Nome (Config.Endereco=... for a path)
//   NomeCommand [n]   presses the button bound to that command (with row n of the list)
//   linha n           taps row n of the page's list
//   linha n Nome=v    sets Nome on row n (a row's switch: linha 2 IsChecked=false)
//   ver Nome          prints a value of the view model
//   voltar            the back button
//   camera FILE       the scanner's camera sees FILE, a binary grey PGM (P5, maximum 255):
//                     camera mesa.pgm
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Input;
using DLToolkit.Forms.Controls;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;

namespace QuaneTo.Plataforma
{
    public static class Program
    {
        public static void Main()
        {
            Plataforma.Iniciar(Environment.GetEnvironmentVariable("QUANETO_DADOS") ?? Directory.GetCurrentDirectory());

            var app = Plataforma.CarregarAplicativo(new App());

            string linha;
            while ((linha = Console.In.ReadLine()) != null)
            {
                try
                {
                    Tocar(linha.Trim());
                }
                catch (Exception e)
                {
                    Console.WriteLine("Erro: " + e.Message);
                }
            }

            app.SendSleep();
        }

        static void Tocar(string linha)
        {
            var pagina = Plataforma.PaginaVisivel;
            var partes = linha.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (partes.Length == 0)
                return;
            var contexto = Dono(pagina, partes[partes.Length > 1 && partes[0] == "ver" ? 1 : 0].Split('.', '=')[0]);

            if (partes[0] == "voltar")
                Application.Current.MainPage.Navigation.PopAsync();
            else if (partes[0] == "camera")
                Fotografar((ZXingScannerPage)pagina, linha.Substring(linha.IndexOf(' ') + 1).Trim());
            else if (partes[0] == "ver")
                Console.WriteLine(partes[1] + " = " + Valor(contexto, partes[1]));
            else if (partes[0] == "linha" && partes.Length == 3)
                Atribuir(Linha(pagina, int.Parse(partes[1])), partes[2]);
            else if (partes[0] == "linha")
                TocarLinha(pagina, Linha(pagina, int.Parse(partes[1])));
            else if (linha.Contains("="))
                Atribuir(contexto, linha);
            else
                ((ICommand)Valor(contexto, partes[0])).Execute(partes.Length > 1 ? Linha(pagina, int.Parse(partes[1])) : null);
        }

        /// <summary>
        /// The view model that holds nome: the page's, or up the pages that hold it (the side
        /// menu's commands, for a page inside MenuPage).
        /// </summary>
        static object Dono(Element elemento, string nome)
        {
            while (elemento != null && elemento.BindingContext?.GetType().GetProperty(nome) == null)
                elemento = elemento.Parent;
            return elemento?.BindingContext ?? Plataforma.PaginaVisivel.BindingContext;
        }

        /// <summary>The value at a path of property names and list positions (Itens.0.Nome).</summary>
        static object Valor(object objeto, string caminho)
        {
            foreach (var nome in caminho.Split('.'))
                objeto = int.TryParse(nome, out var n) ? ((IList)objeto)[n] : objeto.GetType().GetProperty(nome).GetValue(objeto);
            return objeto;
        }

        static void Atribuir(object objeto, string atribuicao)
        {
            var nome = atribuicao.Substring(0, atribuicao.IndexOf('='));
            var texto = atribuicao.Substring(nome.Length + 1);
            var ponto = nome.LastIndexOf('.');
            if (ponto >= 0)
            {
                objeto = Valor(objeto, nome.Substring(0, ponto));
                nome = nome.Substring(ponto + 1);
            }
            var propriedade = objeto.GetType().GetProperty(nome);
            propriedade.SetValue(objeto, Convert.ChangeType(texto, propriedade.PropertyType));
        }

        static ListView Lista(Element elemento)
        {
            return elemento as ListView ?? elemento.LogicalChildren.Select(Lista).FirstOrDefault(x => x != null);
        }

        /// <summary>Item n (from 0) of the page's list, as its rows show them.</summary>
        static object Linha(Page pagina, int n)
        {
            var lista = Lista(pagina);
            var itens = lista is FlowListView grade ? grade.FlowItemsSource : (IEnumerable)lista.ItemsSource;
            return itens.Cast<object>().ElementAt(n);
        }

        /// <summary>Hands the scanner the pixels of a binary PGM: P5, width, height, 255, one byte a pixel.</summary>
        static void Fotografar(ZXingScannerPage leitor, string arquivo)
        {
            var bytes = File.ReadAllBytes(arquivo);
            var cabecalho = Regex.Match(Encoding.ASCII.GetString(bytes, 0, Math.Min(bytes.Length, 64)), @"^P5\s+(\d+)\s+(\d+)\s+255\s");
            if (!cabecalho.Success)
                throw new InvalidDataException(arquivo + " não é um PGM binário (P5) de 255 tons");
            int largura = int.Parse(cabecalho.Groups[1].Value), altura = int.Parse(cabecalho.Groups[2].Value);
            var resultado = leitor.ProcessFrame(bytes.Skip(cabecalho.Length).Take(largura * altura).ToArray(), largura, altura);
            Console.WriteLine(resultado == null ? "Nenhum código lido." : "Código lido: " + resultado.Text);
        }

        static void TocarLinha(Page pagina, object item)
        {
            var lista = Lista(pagina);
            if (lista is FlowListView grade)
                grade.FlowItemTappedCommand?.Execute(item);
            else
                lista.SelectedItem = item;
        }
    }
}
