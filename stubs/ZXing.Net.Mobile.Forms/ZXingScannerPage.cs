// Stand-in for the ZXing.Net.Mobile.Forms camera scanner page, which is not served here. There is
// no camera: ProcessFrame takes a frame (grey bytes, width, height), decodes it with the served
// ZXing.Net and raises OnScanResult with what it read.
using Xamarin.Forms;
using ZXing;

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(Result result);

    public class ZXingScannerPage : ContentPage
    {
        public event ScanResultDelegate OnScanResult;

        public bool IsScanning { get; set; } = true;

        public ZXingScannerPage()
        {
            Title = "Scanner";
        }

        /// <summary>
        /// The camera: decodes one grey frame and raises OnScanResult when a code is read while
        /// scanning. Returns what was read, or null.
        /// </summary>
        public Result ProcessFrame(byte[] grey, int width, int height)
        {
            if (!IsScanning)
                return null;

            var leitor = new BarcodeReaderGeneric();
            var resultado = leitor.Decode(new RGBLuminanceSource(grey, width, height, RGBLuminanceSource.BitmapFormat.Gray8));

            if (resultado != null)
                OnScanResult?.Invoke(resultado);

            return resultado;
        }
    }
}
