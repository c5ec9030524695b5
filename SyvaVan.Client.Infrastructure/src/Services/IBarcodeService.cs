/*
 * Produces System.Drawing images: linear barcodes sized by bar weight and height, and 2D barcodes
 * whose two options default to false.
 */
using System.Drawing;

namespace SyvaVan.Client.Infrastructure.Services {
    public interface IBarcodeService {
        Image MakeBarcodeImage(string inputData, double barWeight, int barHeight, bool addQuietZone);

        Image Make2DBarcodeImage(string inputData, bool replacePrintFormatPlaceholders = false, bool addFunc1toStart = false);
    }
}
