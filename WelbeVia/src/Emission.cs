using System;

namespace WelbeVia
{
    /// <summary>
    /// The emissivity tables of the emissivity panels. A standard entry is stored by its index
    /// (one-based in Emiss_Index, the files' emiss_type); a custom value by its hundredths, which
    /// is its list index.
    /// </summary>
    public static class Emission
    {
        // In the order of the files' emiss_type 1 to 6 (PictureAnalysisNewDLL).
        private static readonly string[] _standradNames =
        {
            "Polymer", "Oxide", "Textile", "Paint", "Wood", "Water"
        };

        private static readonly float[] _standradEmissions =
        {
            0.94f, 0.79f, 0.95f, 0.93f, 0.90f, 0.96f
        };

        /// <summary>
        /// The materials with their emissivity, as the combo box shows them.
        /// </summary>
        public static string[] GetStandradEmissions()
        {
            string[] texts = new string[_standradNames.Length];
            for (int i = 0; i < texts.Length; i++)
            {
                texts[i] = _standradNames[i] + " (" + _standradEmissions[i].ToString("0.00") + ")";
            }
            return texts;
        }

        public static float getStandradEmission(int index)
        {
            return _standradEmissions[index];
        }

        /// <summary>
        /// The index of emiss in the standard table, -1 when it is not there.
        /// </summary>
        public static int getStandradEmissionIndex(float emiss)
        {
            int hundredths = (int)Math.Round(emiss * 100);
            for (int i = 0; i < _standradEmissions.Length; i++)
            {
                if ((int)Math.Round(_standradEmissions[i] * 100) == hundredths)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// "0.00" to "1.00"; the index is the emissivity in hundredths.
        /// </summary>
        public static string[] GetCustomEmissions()
        {
            string[] texts = new string[101];
            for (int i = 0; i < texts.Length; i++)
            {
                texts[i] = (i / 100.0).ToString("0.00");
            }
            return texts;
        }
    }
}
