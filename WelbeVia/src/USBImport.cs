/*
 * Declares P/Invoke entry points into the native GUSBDevice.dll for opening the driver, counting
 * and fetching pictures, deleting all files and closing the device.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

using System.Windows.Controls;
using System.Windows;
namespace WelbeVia
{
    class USBImport
    {
        [DllImport("GUSBDevice.dll")]
        public static extern int OpenDriver();
        [DllImport("GUSBDevice.dll")]
        public static extern int CloseDevice();
        [DllImport("GUSBDevice.dll")]
        public static extern int GetTotalPicNum();
        [DllImport("GUSBDevice.dll")]
        public static extern bool GetPicture(int index, String szFilePath, StringBuilder finalFile);
        [DllImport("GUSBDevice.dll")]
        public static extern int DeleteAllFile();

    }
}
