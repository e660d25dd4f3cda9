using System;
using System.Globalization;
using Xamarin.Forms;

namespace QuaneTo.Converter
{
    public class ImagemMesaConverter : IValueConverter
    {
        /// <summary>
        /// Maps table status to an image: "A" occupied, "C" comanda, anything else (null
        /// included) free.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ("A".Equals(value?.ToString()))
            {
                return "mesaocupada.png";
            }
            else if("C".Equals(value?.ToString()))
            {
                return "mesacomanda.png";
            }
            else
            {
                return "mesalivre.png";
            }
        }

        /// <summary>
        /// Reverse conversion always yields the free-table image.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return "mesalivre.png";
        }
    }
}
