using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace WelbeVia
{
    [ValueConversion(typeof(int), typeof(string))]
    class FloatStringConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One decimal place in the current culture, e.g. 23.456f becomes "23.5".
            return ((float)value).ToString("F1");
        }

        public object ConvertBack(object value,Type targetType ,object parameter,CultureInfo culture)
        {
            string str = value.ToString();
            // Uses the current thread culture for the decimal separator. Empty or partial text
            // gives UnsetValue, so the binding leaves the source alone and shows a validation error.
            float result;
            if (!float.TryParse(str, out result))
            {
                return DependencyProperty.UnsetValue;
            }
            return result;
        }
    }
}
