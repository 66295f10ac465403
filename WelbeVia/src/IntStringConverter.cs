/*
 * Converts between int source values and their text for WPF bindings, both ways.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace WelbeVia
{
    [ValueConversion(typeof(int), typeof(string))]
    class IntStringConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((int)value).ToString();
        }

        public object ConvertBack(object value,Type targetType ,object parameter,CultureInfo culture)
        {
            string str = value.ToString();
            // int.Parse uses the current culture and throws FormatException on empty or
            // non-numeric text and OverflowException outside the int range.
            return int.Parse(str);
        }
    }
}
