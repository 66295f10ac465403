/*
 * Keeps a list of isotherms, each a gray-level range with a colour and an id, and recolours
 * palette entries whose index falls inside a range. Ranges are added, changed and removed by id,
 * and add or modify refuse a range that overlaps another. generatePalette and getPaletteData then
 * apply the current list to a WPF BitmapPalette or to raw 4-byte palette data.
 */
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WelbeVia
{
    public class Isotherm
    {
        public Isotherm()
        {
        }

        private List<IsothermStruct> _isothermList = new List<IsothermStruct>();
        /// <summary>
        /// Lowest shade generatePalette gives the bottom of a range; the shade rises to full colour
        /// at the top.
        /// </summary>
        const int minRGB = 64;
        /// <summary>
        /// Next id to hand out. reset leaves it alone, so ids keep rising and none repeats within
        /// one instance.
        /// </summary>
        private int _currIndex;

        public bool hasIsotherm()
        {
            if (_isothermList.Count > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the new id, or -1 on overlap. The test is strict, so ranges may share an end:
        /// with 100–150 stored, 150–200 is accepted (150 &lt; 150 is false), and gray 150 then lies
        /// in both.
        /// </summary>
        public int addIsotherm(byte minGray, byte maxGray, System.Windows.Media.Color color)
        {
            for (int i = 0; i < _isothermList.Count; i++)
            {
                IsothermStruct ist = _isothermList[i];
                if (maxGray > ist.MinGray && minGray < ist.MaxGray)
                {
                    return -1;
                }
            }

            IsothermStruct tmp = new IsothermStruct();
            tmp.no = _currIndex++;
            tmp.MaxGray = maxGray;
            tmp.MinGray = minGray;
            tmp.Color = color;

            _isothermList.Add(tmp);

            return tmp.no;
        }

        /// <summary>
        /// Updates the entry with id no, after checking the new range against every other entry as
        /// addIsotherm does. Returns false if the id is absent or the range overlaps.
        /// </summary>
        public bool modifyIsotherm(int no, byte minGray, byte maxGray, System.Windows.Media.Color color)
        {
            int idx = -1;
            for (int i = 0; i < _isothermList.Count; i++)
            {
                if (_isothermList[i].no == no)
                {
                    idx = i;
                }
            }

            if (idx != -1)
            {

                for (int i = 0; i < _isothermList.Count; i++)
                {
                    if (i != idx)
                    {
                        IsothermStruct ist = _isothermList[i];
                        if (maxGray > ist.MinGray && minGray < ist.MaxGray)
                        {
                            return false;
                        }
                    }
                }

                // IsothermStruct is a struct, so the indexer returns a copy that must be written
                // back for the change to stick.
                IsothermStruct tmp = _isothermList[idx];
                tmp.MinGray = minGray;
                tmp.MaxGray = maxGray;
                tmp.Color = color;
                _isothermList[idx] = tmp;
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool deleteIsotherm(int no)
        {
            int idx = -1;
            for (int i = 0; i < _isothermList.Count; i++)
            {
                if (_isothermList[i].no == no)
                {
                    idx = i;
                }
            }

            if (idx != -1)
            {
                _isothermList.RemoveAt(idx);
                return true;
            }
            else
            {
                return false;
            }
        }

        public void reset()
        {
            _isothermList.Clear();
        }

        /// <summary>
        /// Returns the input unchanged when the list is empty. Otherwise each range shades its
        /// colour upward from 64: for 100–200 and gray 150, g = 64 + 50·191/100 = 159, so pure red
        /// becomes (159,0,0). Ranges with equal ends are skipped, avoiding division by zero.
        /// </summary>
        public BitmapPalette generatePalette(BitmapPalette palette)
        {
            if (_isothermList.Count == 0)
                return palette;
            else
            {
                Color[] colors = new System.Windows.Media.Color[palette.Colors.Count];
                for (int i = 0; i < colors.Length; i++)
                    colors[i] = palette.Colors[i];

                for (int i = 0; i < _isothermList.Count; i++)
                {
                    IsothermStruct ist = _isothermList[i];

                    if (ist.MaxGray != ist.MinGray)
                    {

                        for (int j = ist.MinGray; j <= ist.MaxGray; j++)
                        {
                            int g = minRGB + (j - ist.MinGray) * (255 - minRGB) / (ist.MaxGray - ist.MinGray);

                            colors[j] = Color.FromRgb((byte)(g * ist.Color.R / 255), (byte)(g * ist.Color.G / 255), (byte)(g * ist.Color.B / 255));
                        }
                    }
                }

                return new BitmapPalette(colors);
            }
        }

        /// <summary>
        /// Reads 4 bytes per entry in blue, green, red order, fills each range with its flat colour
        /// (single-value ranges included), and writes the fourth byte as 255. Where ranges share an
        /// end, the later list entry wins.
        /// </summary>
        public byte[] getPaletteData(byte[] paletteData)
        {
            if (_isothermList.Count == 0)
                return paletteData;

            Color[] colorPalette = new Color[paletteData.Length / 4];

            for (int i = 0; i < colorPalette.Length; i++)
            {
                Color color = Color.FromRgb(paletteData[4 * i + 2], paletteData[4 * i + 1], paletteData[4 * i + 0]);
                colorPalette[i] = color;
            }

            for (int i = 0; i < _isothermList.Count; i++)
            {
                IsothermStruct ist = _isothermList[i];

                for (int j = ist.MinGray; j <= ist.MaxGray; j++)
                {
                    colorPalette[j] = ist.Color;
                }
            }

            byte[] newPaletteData = new byte[paletteData.Length];
            int ii = 0;
            for (int i = 0; i < colorPalette.Length; i++)
            {
                Color tmp = colorPalette[i];

                newPaletteData[ii++] = tmp.B;
                newPaletteData[ii++] = tmp.G;
                newPaletteData[ii++] = tmp.R;
                newPaletteData[ii++] = 255;
            }

            return newPaletteData;
        }

        public struct IsothermStruct
        {
            public int no;
            public byte MinGray;
            public byte MaxGray;
            public Color Color;
        }
    }
}
