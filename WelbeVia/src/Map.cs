/*
 * Exposes the GMap.NET WPF map control under its own type, adding no behaviour.
 */
using System.Windows;

using GMap.NET.WindowsPresentation;

namespace WelbeVia
{
    class Map : GMapControl
    {
        public Map()
            : base()
        {
        }
    }
}
