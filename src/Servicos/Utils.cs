/*
 * Turns text into uppercase letters, digits and spaces with accents stripped; for example, "São
 * João 12!" becomes "SAO JOAO 12".
 */
using System;
using System.Globalization;
using System.Text;
using Xamarin.Forms;

namespace QuaneTo.Servicos
{
    public static class Utils
    {
        public static string RemoverAcentos(string texto)
        {
            texto = texto.ToUpper();

            // FormKD splits an accented letter into its base letter and a combining mark, and the
            // filter below keeps only the base; punctuation and symbols are dropped too. A null
            // texto throws at ToUpper.
            string textoNormalizado = texto.Normalize(NormalizationForm.FormKD);

            StringBuilder saida = new StringBuilder();

            for (int i = 0; i < textoNormalizado.Length; i++)
            {
                UnicodeCategory uc = CharUnicodeInfo.GetUnicodeCategory(textoNormalizado[i]);

                if (
                    uc == UnicodeCategory.SpaceSeparator ||
                    uc != UnicodeCategory.NonSpacingMark && uc != UnicodeCategory.OtherLetter && (
                    uc == UnicodeCategory.UppercaseLetter ||
                    uc == UnicodeCategory.DecimalDigitNumber))
                {
                    saida.Append(textoNormalizado[i]);
                }
            }

            return saida.ToString();
        }
    }
}
