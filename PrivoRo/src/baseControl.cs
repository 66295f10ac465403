/*
 * Sets the contract for report controls: each can be marked selected, moved inside a parent Grid
 * by X and Y offsets, and asked for its ReportMenu.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Office.Interop.Word;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;
using System.Windows.Media.Effects;

namespace PrivoRo
{
    internal interface baseControl
    {
        Boolean Selected { get; set; }
        void MovePosition(System.Windows.Controls.Grid parent, double offsetX, double offsetY);
        ReportMenu getMenu();
    }
}
