namespace SyvaVan.Client.Infrastructure.Services
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Drawing;
    using System.Linq;

    /// <summary>
    /// Draws the barcodes printed on labels and reports: Code 128 for linear barcodes and Data
    /// Matrix (ECC 200) for 2D ones.
    /// </summary>
    [Export(typeof(IBarcodeService))]
    public sealed class BarcodeService : IBarcodeService
    {
        /// <summary>
        /// In a GS1 print code this placeholder stands for the FNC1 group separator.
        /// </summary>
        public const string GroupSeparatorPlaceholder = "<GS>";

        private const int QuietZoneModules = 10;
        private const int DataMatrixModulePixels = 4;

        #region Code 128

        // Bar and space widths of the Code 128 symbols 0 to 106 (106 is the stop pattern).
        private static readonly string[] Code128Patterns =
        {
            "212222", "222122", "222221", "121223", "121322", "131222", "122213", "122312", "132212", "221213",
            "221312", "231212", "112232", "122132", "122231", "113222", "123122", "123221", "223211", "221132",
            "221231", "213212", "223112", "312131", "311222", "321122", "321221", "312212", "322112", "322211",
            "212123", "212321", "232121", "111323", "131123", "131321", "112313", "132113", "132311", "211313",
            "231113", "231311", "112133", "112331", "132131", "113123", "113321", "133121", "313121", "211331",
            "231131", "213113", "213311", "213131", "311123", "311321", "331121", "312113", "312311", "332111",
            "314111", "221411", "431111", "111224", "111422", "121124", "121421", "141122", "141221", "112214",
            "112412", "122114", "122411", "142112", "142211", "241211", "221114", "413111", "241112", "134111",
            "111242", "121142", "121241", "114212", "124112", "124211", "411212", "421112", "421211", "212141",
            "214121", "412121", "111143", "111341", "131141", "114113", "114311", "411113", "411311", "113141",
            "114131", "311141", "411131", "211412", "211214", "211232", "2331112"
        };

        private const int StartA = 103;
        private const int StartB = 104;
        private const int StartC = 105;
        private const int Stop = 106;
        private const int SwitchToC = 99;
        private const int SwitchToB = 100;
        private const int SwitchToA = 101;

        /// <summary>
        /// A Code 128 barcode of the data: runs of four or more digits are packed in code set C,
        /// control characters use set A and everything else set B.
        /// </summary>
        public Image MakeBarcodeImage(string inputData, double barWeight, int barHeight, bool addQuietZone)
        {
            List<int> symbols = EncodeCode128(inputData ?? string.Empty);

            var widths = new List<int>();
            foreach (int symbol in symbols)
            {
                widths.AddRange(Code128Patterns[symbol].Select(c => c - '0'));
            }

            int quietZone = addQuietZone ? QuietZoneModules : 0;
            int totalModules = widths.Sum() + 2 * quietZone;
            double moduleWidth = barWeight > 0 ? barWeight : 1;
            int width = Math.Max(1, (int)Math.Ceiling(totalModules * moduleWidth));
            int height = Math.Max(1, barHeight);

            var bitmap = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.White);

                double x = quietZone * moduleWidth;
                bool isBar = true;
                foreach (int moduleCount in widths)
                {
                    double barWidth = moduleCount * moduleWidth;
                    if (isBar)
                    {
                        graphics.FillRectangle(Brushes.Black, (float)x, 0f, (float)barWidth, height);
                    }

                    x += barWidth;
                    isBar = !isBar;
                }
            }

            return bitmap;
        }

        /// <summary>
        /// The symbol values of the barcode: start, data, checksum and stop.
        /// </summary>
        private static List<int> EncodeCode128(string data)
        {
            var symbols = new List<int>();
            Barcode128Set? current = null;
            int position = 0;

            while (position < data.Length)
            {
                int digits = CountDigits(data, position);
                Barcode128Set wanted;

                if (digits >= 4 || (digits >= 2 && digits == data.Length - position && current == Barcode128Set.CodeC))
                {
                    wanted = Barcode128Set.CodeC;
                }
                else if (data[position] < 32)
                {
                    wanted = Barcode128Set.CodeA;
                }
                else if (current == Barcode128Set.CodeA && data[position] < 96)
                {
                    wanted = Barcode128Set.CodeA;
                }
                else
                {
                    wanted = Barcode128Set.CodeB;
                }

                if (current != wanted)
                {
                    if (current == null)
                    {
                        symbols.Add(wanted == Barcode128Set.CodeA ? StartA : wanted == Barcode128Set.CodeB ? StartB : StartC);
                    }
                    else
                    {
                        symbols.Add(wanted == Barcode128Set.CodeA ? SwitchToA : wanted == Barcode128Set.CodeB ? SwitchToB : SwitchToC);
                    }

                    current = wanted;
                }

                if (current == Barcode128Set.CodeC)
                {
                    // Pairs of digits; an odd digit left over goes in set B.
                    int pairs = (digits / 2) * 2;
                    for (int i = 0; i < pairs; i += 2)
                    {
                        symbols.Add((data[position + i] - '0') * 10 + (data[position + i + 1] - '0'));
                    }

                    position += pairs;
                    continue;
                }

                char c = data[position];
                if (c > 127)
                {
                    throw new ArgumentException("Code 128 cannot encode the character '" + c + "'.", "inputData");
                }

                symbols.Add(current == Barcode128Set.CodeA
                                ? (c < 32 ? c + 64 : c - 32)
                                : c - 32);
                position++;
            }

            if (current == null)
            {
                symbols.Add(StartB);
            }

            int checksum = symbols[0];
            for (int i = 1; i < symbols.Count; i++)
            {
                checksum += i * symbols[i];
            }

            symbols.Add(checksum % 103);
            symbols.Add(Stop);
            return symbols;
        }

        private static int CountDigits(string data, int start)
        {
            int count = 0;
            while (start + count < data.Length && char.IsDigit(data[start + count]) && data[start + count] < 128)
            {
                count++;
            }

            return count;
        }

        #endregion

        #region Data Matrix

        /// <summary>
        /// A square ECC 200 Data Matrix of the data. For GS1 print codes replacePrintFormatPlaceholders
        /// turns each "&lt;GS&gt;" into an FNC1 separator and addFunc1toStart starts the symbol with
        /// FNC1.
        /// </summary>
        public Image Make2DBarcodeImage(string inputData, bool replacePrintFormatPlaceholders = false, bool addFunc1toStart = false)
        {
            List<int> dataCodewords = EncodeDataMatrixText(inputData ?? string.Empty, replacePrintFormatPlaceholders, addFunc1toStart);
            DataMatrixSize size = DataMatrixSize.For(dataCodewords.Count);

            AddPadding(dataCodewords, size.DataCodewords);
            int[] codewords = AddErrorCorrection(dataCodewords, size);
            bool[,] modules = BuildSymbol(codewords, size);

            int symbolSize = size.SymbolSize;
            int quiet = 1;
            int pixels = (symbolSize + 2 * quiet) * DataMatrixModulePixels;

            var bitmap = new Bitmap(pixels, pixels);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.White);
                for (int y = 0; y < symbolSize; y++)
                {
                    for (int x = 0; x < symbolSize; x++)
                    {
                        if (modules[y, x])
                        {
                            graphics.FillRectangle(
                                Brushes.Black,
                                (x + quiet) * DataMatrixModulePixels,
                                (y + quiet) * DataMatrixModulePixels,
                                DataMatrixModulePixels,
                                DataMatrixModulePixels);
                        }
                    }
                }
            }

            return bitmap;
        }

        private const int Fnc1Codeword = 232;
        private const int UpperShiftCodeword = 235;
        private const int PadCodeword = 129;

        /// <summary>
        /// ASCII encodation: pairs of digits in one codeword, other characters as their code plus
        /// one, characters above 127 after an upper shift.
        /// </summary>
        private static List<int> EncodeDataMatrixText(string data, bool replacePlaceholders, bool addFunc1ToStart)
        {
            var codewords = new List<int>();
            if (addFunc1ToStart)
            {
                codewords.Add(Fnc1Codeword);
            }

            int position = 0;
            while (position < data.Length)
            {
                if (replacePlaceholders && string.CompareOrdinal(data, position, GroupSeparatorPlaceholder, 0, GroupSeparatorPlaceholder.Length) == 0)
                {
                    codewords.Add(Fnc1Codeword);
                    position += GroupSeparatorPlaceholder.Length;
                    continue;
                }

                char c = data[position];
                if (position + 1 < data.Length && IsAsciiDigit(c) && IsAsciiDigit(data[position + 1]))
                {
                    codewords.Add(130 + (c - '0') * 10 + (data[position + 1] - '0'));
                    position += 2;
                    continue;
                }

                if (c > 255)
                {
                    throw new ArgumentException("Data Matrix cannot encode the character '" + c + "'.", "inputData");
                }

                if (c > 127)
                {
                    codewords.Add(UpperShiftCodeword);
                    codewords.Add(c - 127);
                }
                else
                {
                    codewords.Add(c + 1);
                }

                position++;
            }

            return codewords;
        }

        private static bool IsAsciiDigit(char c)
        {
            return c >= '0' && c <= '9';
        }

        /// <summary>
        /// Fills the unused data capacity: one pad codeword, then pads scrambled by position.
        /// </summary>
        private static void AddPadding(List<int> codewords, int capacity)
        {
            if (codewords.Count < capacity)
            {
                codewords.Add(PadCodeword);
            }

            while (codewords.Count < capacity)
            {
                int position = codewords.Count + 1;
                int pad = PadCodeword + ((149 * position) % 253) + 1;
                if (pad > 254)
                {
                    pad -= 254;
                }

                codewords.Add(pad);
            }
        }

        /// <summary>
        /// Reed-Solomon error correction over GF(256) (polynomial 301), computed per interleaved
        /// block; the blocks' codewords are interleaved in the symbol.
        /// </summary>
        private static int[] AddErrorCorrection(List<int> data, DataMatrixSize size)
        {
            int blocks = size.InterleavedBlocks;
            int eccPerBlock = size.ErrorCodewords / blocks;
            var result = new int[size.DataCodewords + size.ErrorCodewords];
            for (int i = 0; i < data.Count; i++)
            {
                result[i] = data[i];
            }

            int[] generator = ReedSolomonGenerator(eccPerBlock);

            for (int block = 0; block < blocks; block++)
            {
                var blockData = new List<int>();
                for (int i = block; i < data.Count; i += blocks)
                {
                    blockData.Add(data[i]);
                }

                int[] ecc = ReedSolomonRemainder(blockData, generator, eccPerBlock);
                for (int j = 0; j < eccPerBlock; j++)
                {
                    result[size.DataCodewords + block + j * blocks] = ecc[j];
                }
            }

            return result;
        }

        private static readonly int[] GfExp = new int[512];
        private static readonly int[] GfLog = new int[256];

        static BarcodeService()
        {
            int value = 1;
            for (int i = 0; i < 255; i++)
            {
                GfExp[i] = value;
                GfLog[value] = i;
                value <<= 1;
                if (value >= 256)
                {
                    value ^= 301;
                }
            }

            for (int i = 255; i < 512; i++)
            {
                GfExp[i] = GfExp[i - 255];
            }
        }

        private static int GfMultiply(int a, int b)
        {
            if (a == 0 || b == 0)
            {
                return 0;
            }

            return GfExp[GfLog[a] + GfLog[b]];
        }

        /// <summary>
        /// Coefficients of (x - a^1)(x - a^2)...(x - a^n), highest power first.
        /// </summary>
        private static int[] ReedSolomonGenerator(int degree)
        {
            var poly = new int[] { 1 };
            for (int i = 1; i <= degree; i++)
            {
                var next = new int[poly.Length + 1];
                for (int j = 0; j < poly.Length; j++)
                {
                    next[j] ^= poly[j];
                    next[j + 1] ^= GfMultiply(poly[j], GfExp[i]);
                }

                poly = next;
            }

            return poly;
        }

        private static int[] ReedSolomonRemainder(List<int> data, int[] generator, int degree)
        {
            var remainder = new int[degree];
            foreach (int codeword in data)
            {
                int factor = codeword ^ remainder[0];
                for (int i = 0; i < degree - 1; i++)
                {
                    remainder[i] = remainder[i + 1] ^ GfMultiply(generator[i + 1], factor);
                }

                remainder[degree - 1] = GfMultiply(generator[degree], factor);
            }

            return remainder;
        }

        /// <summary>
        /// Places the codewords in the mapping matrix (the ECC 200 "utah" placement) and surrounds
        /// every data region with its finder and timing pattern.
        /// </summary>
        private static bool[,] BuildSymbol(int[] codewords, DataMatrixSize size)
        {
            int regionSize = size.RegionSize;
            int regions = size.RegionsPerSide;
            int mappingSize = regionSize * regions;

            var placement = new DataMatrixPlacement(mappingSize, mappingSize);
            placement.Place();

            int symbolSize = size.SymbolSize;
            var modules = new bool[symbolSize, symbolSize];

            for (int regionRow = 0; regionRow < regions; regionRow++)
            {
                for (int regionCol = 0; regionCol < regions; regionCol++)
                {
                    int top = regionRow * (regionSize + 2);
                    int left = regionCol * (regionSize + 2);

                    for (int y = 0; y < regionSize + 2; y++)
                    {
                        for (int x = 0; x < regionSize + 2; x++)
                        {
                            bool dark;
                            if (x == 0 || y == regionSize + 1)
                            {
                                dark = true;
                            }
                            else if (y == 0)
                            {
                                dark = x % 2 == 0;
                            }
                            else if (x == regionSize + 1)
                            {
                                dark = y % 2 == 1;
                            }
                            else
                            {
                                int row = regionRow * regionSize + (y - 1);
                                int col = regionCol * regionSize + (x - 1);
                                dark = placement.IsDark(row, col, codewords);
                            }

                            modules[top + y, left + x] = dark;
                        }
                    }
                }
            }

            return modules;
        }

        /// <summary>
        /// The placement of codeword bits in the mapping matrix. Each cell holds 0 (unused, light),
        /// 1 (fixed dark) or 10 * codeword number + bit number (bit 1 is the most significant).
        /// </summary>
        private sealed class DataMatrixPlacement
        {
            private readonly int _rows;
            private readonly int _cols;
            private readonly int[] _cells;

            public DataMatrixPlacement(int rows, int cols)
            {
                _rows = rows;
                _cols = cols;
                _cells = new int[rows * cols];
            }

            public bool IsDark(int row, int col, int[] codewords)
            {
                int cell = _cells[row * _cols + col];
                if (cell == 0)
                {
                    return false;
                }

                if (cell == 1)
                {
                    return true;
                }

                int codeword = codewords[cell / 10 - 1];
                int bit = cell % 10;
                return ((codeword >> (8 - bit)) & 1) == 1;
            }

            public void Place()
            {
                int chr = 1;
                int row = 4;
                int col = 0;

                do
                {
                    if (row == _rows && col == 0)
                    {
                        Corner1(chr++);
                    }

                    if (row == _rows - 2 && col == 0 && _cols % 4 != 0)
                    {
                        Corner2(chr++);
                    }

                    if (row == _rows - 2 && col == 0 && _cols % 8 == 4)
                    {
                        Corner3(chr++);
                    }

                    if (row == _rows + 4 && col == 2 && _cols % 8 == 0)
                    {
                        Corner4(chr++);
                    }

                    do
                    {
                        if (row < _rows && col >= 0 && _cells[row * _cols + col] == 0)
                        {
                            Utah(row, col, chr++);
                        }

                        row -= 2;
                        col += 2;
                    }
                    while (row >= 0 && col < _cols);

                    row += 1;
                    col += 3;

                    do
                    {
                        if (row >= 0 && col < _cols && _cells[row * _cols + col] == 0)
                        {
                            Utah(row, col, chr++);
                        }

                        row += 2;
                        col -= 2;
                    }
                    while (row < _rows && col >= 0);

                    row += 3;
                    col += 1;
                }
                while (row < _rows || col < _cols);

                // The bottom right corner left unused gets its fixed pattern.
                if (_cells[_rows * _cols - 1] == 0)
                {
                    _cells[_rows * _cols - 1] = 1;
                    _cells[_rows * _cols - _cols - 2] = 1;
                }
            }

            private void Module(int row, int col, int chr, int bit)
            {
                if (row < 0)
                {
                    row += _rows;
                    col += 4 - ((_rows + 4) % 8);
                }

                if (col < 0)
                {
                    col += _cols;
                    row += 4 - ((_cols + 4) % 8);
                }

                _cells[row * _cols + col] = 10 * chr + bit;
            }

            private void Utah(int row, int col, int chr)
            {
                Module(row - 2, col - 2, chr, 1);
                Module(row - 2, col - 1, chr, 2);
                Module(row - 1, col - 2, chr, 3);
                Module(row - 1, col - 1, chr, 4);
                Module(row - 1, col, chr, 5);
                Module(row, col - 2, chr, 6);
                Module(row, col - 1, chr, 7);
                Module(row, col, chr, 8);
            }

            private void Corner1(int chr)
            {
                Module(_rows - 1, 0, chr, 1);
                Module(_rows - 1, 1, chr, 2);
                Module(_rows - 1, 2, chr, 3);
                Module(0, _cols - 2, chr, 4);
                Module(0, _cols - 1, chr, 5);
                Module(1, _cols - 1, chr, 6);
                Module(2, _cols - 1, chr, 7);
                Module(3, _cols - 1, chr, 8);
            }

            private void Corner2(int chr)
            {
                Module(_rows - 3, 0, chr, 1);
                Module(_rows - 2, 0, chr, 2);
                Module(_rows - 1, 0, chr, 3);
                Module(0, _cols - 4, chr, 4);
                Module(0, _cols - 3, chr, 5);
                Module(0, _cols - 2, chr, 6);
                Module(0, _cols - 1, chr, 7);
                Module(1, _cols - 1, chr, 8);
            }

            private void Corner3(int chr)
            {
                Module(_rows - 3, 0, chr, 1);
                Module(_rows - 2, 0, chr, 2);
                Module(_rows - 1, 0, chr, 3);
                Module(0, _cols - 2, chr, 4);
                Module(0, _cols - 1, chr, 5);
                Module(1, _cols - 1, chr, 6);
                Module(2, _cols - 1, chr, 7);
                Module(3, _cols - 1, chr, 8);
            }

            private void Corner4(int chr)
            {
                Module(_rows - 1, 0, chr, 1);
                Module(_rows - 1, _cols - 1, chr, 2);
                Module(0, _cols - 3, chr, 3);
                Module(0, _cols - 2, chr, 4);
                Module(0, _cols - 1, chr, 5);
                Module(1, _cols - 3, chr, 6);
                Module(1, _cols - 2, chr, 7);
                Module(1, _cols - 1, chr, 8);
            }
        }

        /// <summary>
        /// The square ECC 200 symbol sizes up to 132 x 132.
        /// </summary>
        private sealed class DataMatrixSize
        {
            private static readonly DataMatrixSize[] Sizes =
            {
                new DataMatrixSize(10, 8, 1, 3, 5, 1),
                new DataMatrixSize(12, 10, 1, 5, 7, 1),
                new DataMatrixSize(14, 12, 1, 8, 10, 1),
                new DataMatrixSize(16, 14, 1, 12, 12, 1),
                new DataMatrixSize(18, 16, 1, 18, 14, 1),
                new DataMatrixSize(20, 18, 1, 22, 18, 1),
                new DataMatrixSize(22, 20, 1, 30, 20, 1),
                new DataMatrixSize(24, 22, 1, 36, 24, 1),
                new DataMatrixSize(26, 24, 1, 44, 28, 1),
                new DataMatrixSize(32, 14, 2, 62, 36, 1),
                new DataMatrixSize(36, 16, 2, 86, 42, 1),
                new DataMatrixSize(40, 18, 2, 114, 48, 1),
                new DataMatrixSize(44, 20, 2, 144, 56, 1),
                new DataMatrixSize(48, 22, 2, 174, 68, 1),
                new DataMatrixSize(52, 24, 2, 204, 84, 2),
                new DataMatrixSize(64, 14, 4, 280, 112, 2),
                new DataMatrixSize(72, 16, 4, 368, 144, 4),
                new DataMatrixSize(80, 18, 4, 456, 192, 4),
                new DataMatrixSize(88, 20, 4, 576, 224, 4),
                new DataMatrixSize(96, 22, 4, 696, 272, 4),
                new DataMatrixSize(104, 24, 4, 816, 336, 6),
                new DataMatrixSize(120, 18, 6, 1050, 408, 6),
                new DataMatrixSize(132, 20, 6, 1304, 496, 8)
            };

            private DataMatrixSize(int symbolSize, int regionSize, int regionsPerSide, int dataCodewords, int errorCodewords, int interleavedBlocks)
            {
                SymbolSize = symbolSize;
                RegionSize = regionSize;
                RegionsPerSide = regionsPerSide;
                DataCodewords = dataCodewords;
                ErrorCodewords = errorCodewords;
                InterleavedBlocks = interleavedBlocks;
            }

            public int SymbolSize { get; private set; }
            public int RegionSize { get; private set; }
            public int RegionsPerSide { get; private set; }
            public int DataCodewords { get; private set; }
            public int ErrorCodewords { get; private set; }
            public int InterleavedBlocks { get; private set; }

            /// <summary>
            /// The smallest symbol that holds the codewords.
            /// </summary>
            public static DataMatrixSize For(int codewordCount)
            {
                DataMatrixSize size = Sizes.FirstOrDefault(s => s.DataCodewords >= codewordCount);
                if (size == null)
                {
                    throw new ArgumentException("The data is too long for a Data Matrix symbol.", "inputData");
                }

                return size;
            }
        }

        #endregion
    }
}
