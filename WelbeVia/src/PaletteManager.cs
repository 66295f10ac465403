/*
 * Builds and serves 256-entry WPF color palettes decoded from embedded binary resources, kept in
 * two families: nine Normal palettes and ten Android palettes. LoadPalettes must run before the
 * getters return anything useful. For each resource it builds an opaque BitmapPalette, a "fusion"
 * copy whose first and last entries have zero alpha, and the palette's first and last colors. The
 * results sit in static lists shared by all callers, and the getters read them by index, choosing
 * the Android lists only when PaletteType.Android is passed. GetPaletteData instead returns the
 * raw resource bytes directly and never reads the loaded lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace WelbeVia
{
    /// <summary>
    /// 调色板管理类
    /// </summary>
    public static class PaletteManager
    {
        /// <summary>
        /// Opaque Normal palettes, appended in resource order by LoadPalettes, so position n holds
        /// the palette decoded from PaletteData n; GetPalette reads it for any type other than
        /// Android.
        /// </summary>
        static List<System.Windows.Media.Imaging.BitmapPalette> Palettes = new List<BitmapPalette>();
        /// <summary>
        /// Normal palettes whose entries 0 and 255 have zero alpha, at the same positions as their
        /// opaque twins in Palettes; GetFusionPalette reads it.
        /// </summary>
        static List<System.Windows.Media.Imaging.BitmapPalette> FusionPalettes = new List<BitmapPalette>();
        /// <summary>
        /// Opaque color of entry 0 of each Normal palette, added in the same order as Palettes;
        /// GetStartColor reads it.
        /// </summary>
        static List<System.Windows.Media.Color> PalettesStartC = new List<System.Windows.Media.Color>();
        /// <summary>
        /// Opaque color of entry 255 of each Normal palette, added in the same order as Palettes;
        /// GetEndColor reads it.
        /// </summary>
        static List<System.Windows.Media.Color> PalettesEndC = new List<System.Windows.Media.Color>();
        /// <summary>
        /// Android counterpart of Palettes, filled from the palette0_android to palette9_android
        /// resources and read only when PaletteType.Android is passed.
        /// </summary>
        static List<System.Windows.Media.Imaging.BitmapPalette> newPalettes = new List<BitmapPalette>();
        /// <summary>
        /// Android counterpart of FusionPalettes, with entries 0 and 255 at zero alpha.
        /// </summary>
        static List<System.Windows.Media.Imaging.BitmapPalette> newFusionPalettes = new List<BitmapPalette>();
        /// <summary>
        /// Entry 0 colors of the Android palettes, in the same order as newPalettes.
        /// </summary>
        static List<System.Windows.Media.Color> newPalettesStartC = new List<System.Windows.Media.Color>();
        /// <summary>
        /// Entry 255 colors of the Android palettes, read by GetEndColor for PaletteType.Android.
        /// </summary>
        static List<System.Windows.Media.Color> newPalettesEndC = new List<System.Windows.Media.Color>();

        /// <summary>
        /// 调色板类型枚举，用于区分 常规 和 安卓
        /// </summary>
        public enum PaletteType
        {
            /// <summary>
            /// 空
            /// </summary>
            None,
            /// <summary>
            /// 常规
            /// </summary>
            Normal,
            /// <summary>
            /// 安卓
            /// </summary>
            Android,
        }

        /// <summary>
        /// 获取末尾颜色
        /// </summary>
        /// <param name="index">第几个调色板</param>
        /// <param name="paletteType">Normal普通调色板，Android安卓</param>
        /// <returns>指定的颜色</returns>
        public static System.Windows.Media.Color GetEndColor(int index, PaletteType paletteType)
        {
            // Only Android selects the new* lists; Normal and None both fall through to the Normal
            // lists below.
            if (paletteType == PaletteType.Android)
            {
                // A range check is used here rather than letting the List indexer throw. A
                // negative index, an index past the last palette, or any index before LoadPalettes
                // has filled the list all reach the fallback.
                if (index >= 0 && index < newPalettesEndC.Count)
                {
                    return newPalettesEndC[index];
                }
                // Color is a struct and cannot be null, so a missing palette yields
                // Colors.Transparent, whose alpha is zero.
                return System.Windows.Media.Colors.Transparent;
            }
            else
            {
                // After one LoadPalettes call the Normal lists hold nine entries, so indexes 0 to
                // 8 succeed here.
                if (index >= 0 && index < PalettesEndC.Count)
                {
                    return PalettesEndC[index];
                }
                return System.Windows.Media.Colors.Transparent;
            }
        }
        /// <summary>
        /// 获取起始颜色
        /// </summary>
        /// <param name="index">第几个调色板</param>
        /// <param name="paletteType">Normal普通调色板，Android安卓</param>
        /// <returns>指定的颜色</returns>
        public static System.Windows.Media.Color GetStartColor(int index, PaletteType paletteType)
        {
            // Works like GetEndColor but returns entry 0 of the chosen palette. After one load,
            // Android accepts indexes 0 to 9 and Normal accepts 0 to 8.
            if (paletteType == PaletteType.Android)
            {
                if (index >= 0 && index < newPalettesStartC.Count)
                {
                    return newPalettesStartC[index];
                }
                return System.Windows.Media.Colors.Transparent;
            }
            else
            {
                if (index >= 0 && index < PalettesStartC.Count)
                {
                    return PalettesStartC[index];
                }
                return System.Windows.Media.Colors.Transparent;
            }
        }
        /// <summary>
        /// 获取融合调色板
        /// </summary>
        /// <param name="index">第几个调色板</param>
        /// <param name="paletteType">Normal普通调色板，Android安卓</param>
        /// <returns>指定的调色板</returns>
        public static System.Windows.Media.Imaging.BitmapPalette GetFusionPalette(int index, PaletteType paletteType)
        {
            // Fusion palettes differ from GetPalette's result only in entries 0 and 255, which
            // carry zero alpha instead of 255.
            if (paletteType == PaletteType.Android)
            {
                if (index >= 0 && index < newFusionPalettes.Count)
                {
                    return newFusionPalettes[index];
                }
                // Unlike the color getters, a miss here returns null, so callers must check the
                // result before using the palette.
                return null;
            }
            else
            {
                if (index >= 0 && index < FusionPalettes.Count)
                {
                    return FusionPalettes[index];
                }
                return null;
            }
        }

        /// <summary>
        /// 获取调色板
        /// </summary>
        /// <param name="index">第几个调色板</param>
        /// <param name="paletteType">Normal普通调色板，Android安卓</param>
        /// <returns>指定的调色板</returns>
        public static System.Windows.Media.Imaging.BitmapPalette GetPalette(int index, PaletteType paletteType)
        {
            // Returns the opaque palette, in which all 256 entries have alpha 255.
            if (paletteType == PaletteType.Android)
            {
                if (index >= 0 && index < newPalettes.Count)
                {
                    return newPalettes[index];
                }
                return null;
            }
            else
            {
                if (index >= 0 && index < Palettes.Count)
                {
                    return Palettes[index];
                }
                // Out-of-range indexes, and any index before LoadPalettes has run, return null.
                return null;
            }
        }
        /// <summary>
        /// 获取调色板数据
        /// </summary>
        /// <param name="index">第几个调色板</param>
        /// <param name="paletteType">Normal普通调色板，Android安卓</param>
        /// <returns>调色板数据</returns>
        public static byte[] GetPaletteData(int index, PaletteType paletteType)
        {
            // Returns the undecoded resource bytes, independent of LoadPalettes. Unlike the other
            // getters, None yields null here instead of the Normal data.
            if (paletteType == PaletteType.Normal)
            {
                // Indexes 0 to 8 map one-to-one to PaletteData0 to PaletteData8, the same
                // resources LoadPalettes decodes into positions 0 to 8 of Palettes.
                if (index == 0)
                {
                    return Properties.Resources.PaletteData0;
                }
                else if (index == 1)
                {
                    return Properties.Resources.PaletteData1;
                }
                else if (index == 2)
                {
                    return Properties.Resources.PaletteData2;
                }
                else if (index == 3)
                {
                    return Properties.Resources.PaletteData3;
                }
                else if (index == 4)
                {
                    return Properties.Resources.PaletteData4;
                }
                else if (index == 5)
                {
                    return Properties.Resources.PaletteData5;
                }
                else if (index == 6)
                {
                    return Properties.Resources.PaletteData6;
                }
                else if (index == 7)
                {
                    return Properties.Resources.PaletteData7;
                }
                else if (index == 8)
                {
                    return Properties.Resources.PaletteData8;
                }
                // Any Normal index outside 0 to 8, including negative ones, has no resource and
                // yields null.
                return null;
            }
            else if (paletteType == PaletteType.Android)
            {
                // Android has one more palette than Normal. Indexes 0 to 9 map to palette0_android
                // to palette9_android, matching the positions in newPalettes.
                if (index == 0)
                {
                    return Properties.Resources.palette0_android;
                }
                else if (index == 1)
                {
                    return Properties.Resources.palette1_android;
                }
                else if (index == 2)
                {
                    return Properties.Resources.palette2_android;
                }
                else if (index == 3)
                {
                    return Properties.Resources.palette3_android;
                }
                else if (index == 4)
                {
                    return Properties.Resources.palette4_android;
                }
                else if (index == 5)
                {
                    return Properties.Resources.palette5_android;
                }
                else if (index == 6)
                {
                    return Properties.Resources.palette6_android;
                }
                else if (index == 7)
                {
                    return Properties.Resources.palette7_android;
                }
                else if (index == 8)
                {
                    return Properties.Resources.palette8_android;
                }
                else if (index == 9)
                {
                    return Properties.Resources.palette9_android;
                }
                // Android indexes outside 0 to 9 yield null.
                return null;
            }
            else
            {
                // Only PaletteType.None reaches this branch.
                return null;
            }
        }
        /// <summary>
        /// 加载调色板
        /// </summary>
        public static void LoadPalettes()
        {
            // Empties Palettes and FusionPalettes so that the nine Normal palettes are appended
            // starting at position 0.
            Palettes.Clear();
            FusionPalettes.Clear();
            // One 256-entry scratch array is shared by all nineteen palettes. Each block's loop
            // rewrites all 256 entries, which also resets the zero-alpha edits made for the
            // previous fusion palette.
            System.Windows.Media.Color[] Colors = new System.Windows.Media.Color[256];
            BitmapPalette Palette;
            //调色板0
            byte[] PaletteData = Properties.Resources.PaletteData0;
            // Each resource is read as 256 four-byte records. The loop reads bytes up to offset
            // 1022, so a resource shorter than 1023 bytes throws IndexOutOfRangeException.
            for (int i = 0; i < Colors.Length; i++)
            {
                // Each record stores blue, green and red in that order; the fourth byte is ignored
                // and alpha is forced to 255. For i = 1, the bytes at offsets 4, 5 and 6 become
                // blue, green and red, so red comes from offset 6.
                Colors[i] = System.Windows.Media.Color.FromArgb(255, PaletteData[4 * i + 2], PaletteData[4 * i + 1], PaletteData[4 * i]);
                // Entry 0 goes to the start list and entry 255 goes to the end list. With 256
                // entries the two cases never coincide, so exactly one start color and one end
                // color are recorded per palette.
                if (i == 0)
                {
                    PalettesStartC.Add(Colors[i]);
                }
                else if (i == Colors.Length - 1)
                {
                    PalettesEndC.Add(Colors[i]);
                }
            }
            // The opaque palette is built while all 256 entries still have alpha 255, before the
            // two edits below.
            Palette = new BitmapPalette(Colors);
            Palettes.Add(Palette);
            // Rebuilds entry 0 from bytes 0, 1 and 2 with alpha 0. Its red, green and blue stay
            // the same, so only opacity differs from the opaque palette.
            Colors[0] = System.Windows.Media.Color.FromArgb(0, PaletteData[2], PaletteData[1], PaletteData[0]);
            // Does the same for the last entry. Colors.Length - 1 is 255, so its record starts at
            // 4 * 255 = 1020, and red, green and blue come from offsets 1022, 1021 and 1020.
            Colors[Colors.Length - 1] = System.Windows.Media.Color.FromArgb(0, PaletteData[4 * (Colors.Length - 1) + 2], PaletteData[4 * (Colors.Length - 1) + 1], PaletteData[4 * (Colors.Length - 1)]);
            // The fusion palette therefore matches the opaque one everywhere except entries 0 and
            // 255.
            Palette = new BitmapPalette(Colors);
            // Appended right after the matching Palettes entry, which keeps the two lists
            // index-aligned.
            FusionPalettes.Add(Palette);
            //调色板1
            PaletteData = Properties.Resources.PaletteData1;
            // The second Normal resource is decoded exactly like the first and lands at position 1
            // of each Normal list.
            for (int i = 0; i < Colors.Length; i++)
            {
                Colors[i] = System.Windows.Media.Color.FromArgb(255, PaletteData[4 * i + 2], PaletteData[4 * i + 1], PaletteData[4 * i]);
                if (i == 0)
                {
                    PalettesStartC.Add(Colors[i]);
                }
                else if (i == Colors.Length - 1)
                {
                    PalettesEndC.Add(Colors[i]);
                }
            }
            Palette = new BitmapPalette(Colors);
            Palettes.Add(Palette);
            Colors[0] = System.Windows.Media.Color.FromArgb(0, PaletteData[2], PaletteData[1], PaletteData[0]);
            Colors[Colors.Length - 1] = System.Windows.Media.Color.FromArgb(0, PaletteData[4 * (Colors.Length - 1) + 2], PaletteData[4 * (Colors.Length - 1) + 1], PaletteData[4 * (Colors.Length - 1)]);
            Palette = new BitmapPalette(Colors);
            FusionPalettes.Add(Palette);
            //调色板2
            PaletteData = Properties.Resources.PaletteData2;
            // PaletteData2 goes to position 2; the steps are unchanged, including the alpha edits
            // on entries 0 and 255.
            for (int i = 0; i < Colors.Length; i++)
            {
                Colors[i] = System.Windows.Media.Color.FromArgb(255, PaletteData[4 * i + 2], PaletteData[4 * i + 1], PaletteData[4 * i]);
                if (i == 0)
                {
                    PalettesStartC.Add(Colors[i]);
                }
                else if (i == Colors.Length - 1)
                {
                    PalettesEndC.Add(Colors[i]);
                }
            }
            Palette = new BitmapPalette(Colors);
            Palettes.Add(Palette);
            Colors[0] = System.Windows.Media.Color.FromArgb(0, PaletteData[2], PaletteData[1], PaletteData[0]);
            Colors[Colors.Length - 1] = System.Windows.Media.Color.FromArgb(0, PaletteData[4 * (Colors.Length - 1) + 2], PaletteData[4 * (Colors.Length - 1) + 1], PaletteData[4 * (Colors.Length - 1)]);
            Palette = new BitmapPalette(Colors);
            FusionPalettes.Add(Palette);
            //调色板3
            PaletteData = Properties.Resources.PaletteData3;
            for (int i = 0; i < Colors.Length; i++)
            {
                Colors[i] = System.Windows.Media.Color.FromArgb(255, PaletteData[4 * i + 2], PaletteData[4 * i + 1], PaletteData[4 * i]);
                if (i == 0)
                {
                    PalettesStartC.Add(Colors[i]);
                }
                else if (i == Colors.Length - 1)
                {
                    PalettesEndC.Add(Colors[i]);
                }
            }
            Palette = new BitmapPalette(Colors);
            Palettes.Add(Palette);
            Colors[0] = System.Windows.Media.Color.FromArgb(0, PaletteData[2], PaletteData[1], PaletteData[0]);
            Colors[Colors.Length - 1] = System.Windows.Media.Color.FromArgb(0, PaletteData[4 * (Colors.Length - 1) + 2], PaletteData[4 * (Colors.Length - 1) + 1], PaletteData[4 * (Colors.Length - 1)]);
            Palette = new BitmapPalette(Colors);
            FusionPalettes.Add(Palette);
            //调色板4
            PaletteData = Properties.Resources.PaletteData4;
            // PaletteData4 goes to position 4 of Palettes, FusionPalettes and the two Normal color
            // lists.
            for (int i = 0; i < Colors.Length; i++)
            {
                Colors[i] = System.Windows.Media.Color.FromArgb(255, PaletteData[4 * i + 2], PaletteData[4 * i + 1], PaletteData[4 * i]);
                if (i == 0)
                {
                    PalettesStartC.Add(Colors[i]);
                }
                else if (i == Colors.Length - 1)
                {
                    PalettesEndC.Add(Colors[i]);
                }
            }
            Palette = new BitmapPalette(Colors);
            Palettes.Add(Palette);
            Colors[0] = System.Windows.Media.Color.FromArgb(0, PaletteData[2], PaletteData[1], PaletteData[0]);
            Colors[Colors.Length - 1] = System.Windows.Media.Color.FromArgb(0, PaletteData[4 * (Colors.Length - 1) + 2], PaletteData[4 * (Colors.Length - 1) + 1], PaletteData[4 * (Colors.Length - 1)]);
            Palette = new BitmapPalette(Colors);
            FusionPalettes.Add(Palette);
            //调色板5
            PaletteData = Properties.Resources.PaletteData5;
            for (int i = 0; i < Colors.Length; i++)
            {
                Colors[i] = System.Windows.Media.Color.FromArgb(255, PaletteData[4 * i + 2], PaletteData[4 * i + 1], PaletteData[4 * i]);
                if (i == 0)
                {
                    PalettesStartC.Add(Colors[i]);
                }
                else if (i == Colors.Length - 1)
                {
                    PalettesEndC.Add(Colors[i]);
                }
            }
            Palette = new BitmapPalette(Colors);
            Palettes.Add(Palette);
            Colors[0] = System.Windows.Media.Color.FromArgb(0, PaletteData[2], PaletteData[1], PaletteData[0]);
            Colors[Colors.Length - 1] = System.Windows.Media.Color.FromArgb(0, PaletteData[4 * (Colors.Length - 1) + 2], PaletteData[4 * (Colors.Length - 1) + 1], PaletteData[4 * (Colors.Length - 1)]);
            Palette = new BitmapPalette(Colors);
            FusionPalettes.Add(Palette);
            //调色板6
            PaletteData = Properties.Resources.PaletteData6;
            for (int i = 0; i < Colors.Length; i++)
            {
                Colors[i] = System.Windows.Media.Color.FromArgb(255, PaletteData[4 * i + 2], PaletteData[4 * i + 1], PaletteData[4 * i]);
                if (i == 0)
                {
                    PalettesStartC.Add(Colors[i]);
                }
                else if (i == Colors.Length - 1)
                {
                    PalettesEndC.Add(Colors[i]);
                }
            }
            Palette = new BitmapPalette(Colors);
            Palettes.Add(Palette);
            Colors[0] = System.Windows.Media.Color.FromArgb(0, PaletteData[2], PaletteData[1], PaletteData[0]);
            Colors[Colors.Length - 1] = System.Windows.Media.Color.FromArgb(0, PaletteData[4 * (Colors.Length - 1) + 2], PaletteData[4 * (Colors.Length - 1) + 1], PaletteData[4 * (Colors.Length - 1)]);
            Palette = new BitmapPalette(Colors);
            FusionPalettes.Add(Palette);
            //调色板7
            PaletteData = Properties.Resources.PaletteData7;
            for (int i = 0; i < Colors.Length; i++)
            {
                Colors[i] = System.Windows.Media.Color.FromArgb(255, PaletteData[4 * i + 2], PaletteData[4 * i + 1], PaletteData[4 * i]);
                if (i == 0)
                {
                    PalettesStartC.Add(Colors[i]);
                }
                else if (i == Colors.Length - 1)
                {
                    PalettesEndC.Add(Colors[i]);
                }
            }
            Palette = new BitmapPalette(Colors);
            Palettes.Add(Palette);
            Colors[0] = System.Windows.Media.Color.FromArgb(0, PaletteData[2], PaletteData[1], PaletteData[0]);
            Colors[Colors.Length - 1] = System.Windows.Media.Color.FromArgb(0, PaletteData[4 * (Colors.Length - 1) + 2], PaletteData[4 * (Colors.Length - 1) + 1], PaletteData[4 * (Colors.Length - 1)]);
            Palette = new BitmapPalette(Colors);
            FusionPalettes.Add(Palette);
            //调色板8
            PaletteData = Properties.Resources.PaletteData8;
            // This is the last Normal block. After it, Palettes and FusionPalettes each hold nine
            // palettes, at indexes 0 to 8.
            for (int i = 0; i < Colors.Length; i++)
            {
                Colors[i] = System.Windows.Media.Color.FromArgb(255, PaletteData[4 * i + 2], PaletteData[4 * i + 1], PaletteData[4 * i]);
                if (i == 0)
                {
                    PalettesStartC.Add(Colors[i]);
                }
                else if (i == Colors.Length - 1)
                {
                    PalettesEndC.Add(Colors[i]);
                }
            }
            Palette = new BitmapPalette(Colors);
            Palettes.Add(Palette);
            Colors[0] = System.Windows.Media.Color.FromArgb(0, PaletteData[2], PaletteData[1], PaletteData[0]);
            Colors[Colors.Length - 1] = System.Windows.Media.Color.FromArgb(0, PaletteData[4 * (Colors.Length - 1) + 2], PaletteData[4 * (Colors.Length - 1) + 1], PaletteData[4 * (Colors.Length - 1)]);
            Palette = new BitmapPalette(Colors);
            FusionPalettes.Add(Palette);
            //新的调色板0
            PaletteData = Properties.Resources.palette0_android;
            // The Android blocks start here. They use the same byte layout and transparency edits
            // but append to the new* lists, so Android palette n sits at position n of
            // newPalettes.
            for (int i = 0; i < Colors.Length; i++)
            {
                Colors[i] = System.Windows.Media.Color.FromArgb(255, PaletteData[4 * i + 2], PaletteData[4 * i + 1], PaletteData[4 * i]);
                if (i == 0)
                {
                    // Android start and end colors go to newPalettesStartC and newPalettesEndC,
                    // which GetStartColor and GetEndColor consult only for PaletteType.Android.
                    newPalettesStartC.Add(Colors[i]);
                }
                else if (i == Colors.Length - 1)
                {
                    newPalettesEndC.Add(Colors[i]);
                }
            }
            Palette = new BitmapPalette(Colors);
            newPalettes.Add(Palette);
            Colors[0] = System.Windows.Media.Color.FromArgb(0, PaletteData[2], PaletteData[1], PaletteData[0]);
            Colors[Colors.Length - 1] = System.Windows.Media.Color.FromArgb(0, PaletteData[4 * (Colors.Length - 1) + 2], PaletteData[4 * (Colors.Length - 1) + 1], PaletteData[4 * (Colors.Length - 1)]);
            Palette = new BitmapPalette(Colors);
            // Android fusion palettes are returned by GetFusionPalette when PaletteType.Android is
            // passed.
            newFusionPalettes.Add(Palette);
            //新的调色板1
            PaletteData = Properties.Resources.palette1_android;
            for (int i = 0; i < Colors.Length; i++)
            {
                Colors[i] = System.Windows.Media.Color.FromArgb(255, PaletteData[4 * i + 2], PaletteData[4 * i + 1], PaletteData[4 * i]);
                if (i == 0)
                {
                    newPalettesStartC.Add(Colors[i]);
                }
                else if (i == Colors.Length - 1)
                {
                    newPalettesEndC.Add(Colors[i]);
                }
            }
            Palette = new BitmapPalette(Colors);
            newPalettes.Add(Palette);
            Colors[0] = System.Windows.Media.Color.FromArgb(0, PaletteData[2], PaletteData[1], PaletteData[0]);
            Colors[Colors.Length - 1] = System.Windows.Media.Color.FromArgb(0, PaletteData[4 * (Colors.Length - 1) + 2], PaletteData[4 * (Colors.Length - 1) + 1], PaletteData[4 * (Colors.Length - 1)]);
            Palette = new BitmapPalette(Colors);
            newFusionPalettes.Add(Palette);
            //新的调色板2
            PaletteData = Properties.Resources.palette2_android;
            for (int i = 0; i < Colors.Length; i++)
            {
                Colors[i] = System.Windows.Media.Color.FromArgb(255, PaletteData[4 * i + 2], PaletteData[4 * i + 1], PaletteData[4 * i]);
                if (i == 0)
                {
                    newPalettesStartC.Add(Colors[i]);
                }
                else if (i == Colors.Length - 1)
                {
                    newPalettesEndC.Add(Colors[i]);
                }
            }
            Palette = new BitmapPalette(Colors);
            newPalettes.Add(Palette);
            Colors[0] = System.Windows.Media.Color.FromArgb(0, PaletteData[2], PaletteData[1], PaletteData[0]);
            Colors[Colors.Length - 1] = System.Windows.Media.Color.FromArgb(0, PaletteData[4 * (Colors.Length - 1) + 2], PaletteData[4 * (Colors.Length - 1) + 1], PaletteData[4 * (Colors.Length - 1)]);
            Palette = new BitmapPalette(Colors);
            newFusionPalettes.Add(Palette);
            //新的调色板3
            PaletteData = Properties.Resources.palette3_android;
            for (int i = 0; i < Colors.Length; i++)
            {
                Colors[i] = System.Windows.Media.Color.FromArgb(255, PaletteData[4 * i + 2], PaletteData[4 * i + 1], PaletteData[4 * i]);
                if (i == 0)
                {
                    newPalettesStartC.Add(Colors[i]);
                }
                else if (i == Colors.Length - 1)
                {
                    newPalettesEndC.Add(Colors[i]);
                }
            }
            Palette = new BitmapPalette(Colors);
            newPalettes.Add(Palette);
            Colors[0] = System.Windows.Media.Color.FromArgb(0, PaletteData[2], PaletteData[1], PaletteData[0]);
            Colors[Colors.Length - 1] = System.Windows.Media.Color.FromArgb(0, PaletteData[4 * (Colors.Length - 1) + 2], PaletteData[4 * (Colors.Length - 1) + 1], PaletteData[4 * (Colors.Length - 1)]);
            Palette = new BitmapPalette(Colors);
            newFusionPalettes.Add(Palette);
            //新的调色板4
            PaletteData = Properties.Resources.palette4_android;
            for (int i = 0; i < Colors.Length; i++)
            {
                Colors[i] = System.Windows.Media.Color.FromArgb(255, PaletteData[4 * i + 2], PaletteData[4 * i + 1], PaletteData[4 * i]);
                if (i == 0)
                {
                    newPalettesStartC.Add(Colors[i]);
                }
                else if (i == Colors.Length - 1)
                {
                    newPalettesEndC.Add(Colors[i]);
                }
            }
            Palette = new BitmapPalette(Colors);
            newPalettes.Add(Palette);
            Colors[0] = System.Windows.Media.Color.FromArgb(0, PaletteData[2], PaletteData[1], PaletteData[0]);
            Colors[Colors.Length - 1] = System.Windows.Media.Color.FromArgb(0, PaletteData[4 * (Colors.Length - 1) + 2], PaletteData[4 * (Colors.Length - 1) + 1], PaletteData[4 * (Colors.Length - 1)]);
            Palette = new BitmapPalette(Colors);
            newFusionPalettes.Add(Palette);
            //新的调色板5
            PaletteData = Properties.Resources.palette5_android;
            // palette5_android goes to position 5 of each of the four Android lists.
            for (int i = 0; i < Colors.Length; i++)
            {
                Colors[i] = System.Windows.Media.Color.FromArgb(255, PaletteData[4 * i + 2], PaletteData[4 * i + 1], PaletteData[4 * i]);
                if (i == 0)
                {
                    newPalettesStartC.Add(Colors[i]);
                }
                else if (i == Colors.Length - 1)
                {
                    newPalettesEndC.Add(Colors[i]);
                }
            }
            Palette = new BitmapPalette(Colors);
            newPalettes.Add(Palette);
            Colors[0] = System.Windows.Media.Color.FromArgb(0, PaletteData[2], PaletteData[1], PaletteData[0]);
            Colors[Colors.Length - 1] = System.Windows.Media.Color.FromArgb(0, PaletteData[4 * (Colors.Length - 1) + 2], PaletteData[4 * (Colors.Length - 1) + 1], PaletteData[4 * (Colors.Length - 1)]);
            Palette = new BitmapPalette(Colors);
            newFusionPalettes.Add(Palette);
            //新的调色板6
            PaletteData = Properties.Resources.palette6_android;
            for (int i = 0; i < Colors.Length; i++)
            {
                Colors[i] = System.Windows.Media.Color.FromArgb(255, PaletteData[4 * i + 2], PaletteData[4 * i + 1], PaletteData[4 * i]);
                if (i == 0)
                {
                    newPalettesStartC.Add(Colors[i]);
                }
                else if (i == Colors.Length - 1)
                {
                    newPalettesEndC.Add(Colors[i]);
                }
            }
            Palette = new BitmapPalette(Colors);
            newPalettes.Add(Palette);
            Colors[0] = System.Windows.Media.Color.FromArgb(0, PaletteData[2], PaletteData[1], PaletteData[0]);
            Colors[Colors.Length - 1] = System.Windows.Media.Color.FromArgb(0, PaletteData[4 * (Colors.Length - 1) + 2], PaletteData[4 * (Colors.Length - 1) + 1], PaletteData[4 * (Colors.Length - 1)]);
            Palette = new BitmapPalette(Colors);
            newFusionPalettes.Add(Palette);
            //新的调色板7
            PaletteData = Properties.Resources.palette7_android;
            for (int i = 0; i < Colors.Length; i++)
            {
                Colors[i] = System.Windows.Media.Color.FromArgb(255, PaletteData[4 * i + 2], PaletteData[4 * i + 1], PaletteData[4 * i]);
                if (i == 0)
                {
                    newPalettesStartC.Add(Colors[i]);
                }
                else if (i == Colors.Length - 1)
                {
                    newPalettesEndC.Add(Colors[i]);
                }
            }
            Palette = new BitmapPalette(Colors);
            newPalettes.Add(Palette);
            Colors[0] = System.Windows.Media.Color.FromArgb(0, PaletteData[2], PaletteData[1], PaletteData[0]);
            Colors[Colors.Length - 1] = System.Windows.Media.Color.FromArgb(0, PaletteData[4 * (Colors.Length - 1) + 2], PaletteData[4 * (Colors.Length - 1) + 1], PaletteData[4 * (Colors.Length - 1)]);
            Palette = new BitmapPalette(Colors);
            newFusionPalettes.Add(Palette);
            //新的调色板8
            PaletteData = Properties.Resources.palette8_android;
            for (int i = 0; i < Colors.Length; i++)
            {
                Colors[i] = System.Windows.Media.Color.FromArgb(255, PaletteData[4 * i + 2], PaletteData[4 * i + 1], PaletteData[4 * i]);
                if (i == 0)
                {
                    newPalettesStartC.Add(Colors[i]);
                }
                else if (i == Colors.Length - 1)
                {
                    newPalettesEndC.Add(Colors[i]);
                }
            }
            Palette = new BitmapPalette(Colors);
            newPalettes.Add(Palette);
            Colors[0] = System.Windows.Media.Color.FromArgb(0, PaletteData[2], PaletteData[1], PaletteData[0]);
            Colors[Colors.Length - 1] = System.Windows.Media.Color.FromArgb(0, PaletteData[4 * (Colors.Length - 1) + 2], PaletteData[4 * (Colors.Length - 1) + 1], PaletteData[4 * (Colors.Length - 1)]);
            Palette = new BitmapPalette(Colors);
            newFusionPalettes.Add(Palette);
            //新的调色板9
            PaletteData = Properties.Resources.palette9_android;
            // The tenth Android resource is one more than the Normal family has; GetPaletteData
            // matches it with its index 9 branch.
            for (int i = 0; i < Colors.Length; i++)
            {
                Colors[i] = System.Windows.Media.Color.FromArgb(255, PaletteData[4 * i + 2], PaletteData[4 * i + 1], PaletteData[4 * i]);
                if (i == 0)
                {
                    newPalettesStartC.Add(Colors[i]);
                }
                else if (i == Colors.Length - 1)
                {
                    newPalettesEndC.Add(Colors[i]);
                }
            }
            Palette = new BitmapPalette(Colors);
            newPalettes.Add(Palette);
            Colors[0] = System.Windows.Media.Color.FromArgb(0, PaletteData[2], PaletteData[1], PaletteData[0]);
            Colors[Colors.Length - 1] = System.Windows.Media.Color.FromArgb(0, PaletteData[4 * (Colors.Length - 1) + 2], PaletteData[4 * (Colors.Length - 1) + 1], PaletteData[4 * (Colors.Length - 1)]);
            Palette = new BitmapPalette(Colors);
            // After this Add, each Android list has gained ten entries during this call, with this
            // palette's entry at the highest position.
            newFusionPalettes.Add(Palette);
        }
    }
}
