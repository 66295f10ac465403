/*
 * Converts Celsius temperatures and tenth-of-metre distances into the unit the caller selects by
 * an integer code, returning strings with one decimal or floats. Temperature codes are 0 Celsius,
 * 1 Fahrenheit and 2 Kelvin; distance codes are 0 metres and 1 inches. An unknown code gives an
 * empty string, 0, or float.MinValue.
 */
using System;

namespace WelbeVia
{
    public static class UnitTransfer
    {
        // string 
        public static string TempTransferS(double temp, int type)
        {
            // Input is Celsius. Example: 36.6 with type 1 gives 97.88, shown as "97.9°F". The
            // format follows the current culture's decimal separator.
            string finalTemp = "";
            if(type == 0)
            {
                finalTemp = temp.ToString("F1")+"°C";
            }else if(type == 1)
            {
                double tempF = temp * 1.8 + 32;
                finalTemp = tempF.ToString("F1")+"°F";
            }
            else if (type == 2)
            {
                finalTemp = (temp + 273.15).ToString("F1")+"K";
            }
            return finalTemp;
        }

        public static string GetTempUnit(int type)
        {
            string finalTemp = "";
            if (type == 0)
            {
                finalTemp = "°C";
            }
            else if (type == 1)
            {
                finalTemp = "°F";
            }
            else if (type == 2)
            {
                finalTemp = "K";
            }
            return finalTemp;
        }

        public static string TempTransferTempS(double temp, int type)
        {
            // Formats an already converted value and only appends the unit, with no arithmetic.
            string finalTemp = "";
            if (type == 0)
            {
                finalTemp = temp.ToString("F1") + "°C";
            }
            else if (type == 1)
            {
                finalTemp = temp.ToString("F1") + "°F";
            }
            else if (type == 2)
            {
                finalTemp = temp.ToString("F1") + "K";
            }
            return finalTemp;
        }
        public static float TempTransferToC(float temp, int type)
        {
            // Reverses the conversion back to Celsius. Example: 212 with type 1 gives (212 - 32) /
            // 1.8 = 100. An unknown type returns float.MinValue, not the input.
            if (type == 0)
            {
                return temp;
            }
            else if (type == 1)
            {
                return (float)((temp - 32) / 1.8);
            }
            else if (type == 2)
            {
                return (float)(temp - 273.15);
            }
            return float.MinValue;
        }

        // float
        public static float TempTransferF(double temp, int type)
        {
            // Same conversions as TempTransferS but numeric; an unknown type returns 0.
            float finalTemp = 0;
            if (type == 0)
            {
                finalTemp = (float)temp;
            }
            else if (type == 1)
            {
                finalTemp = (float)(temp * 1.8 + 32);
            }
            else if (type == 2)
            {
                finalTemp = (float)(temp + 273.15);
            }
            return finalTemp;
        }


        // "M","in"
        public static string GetDistanceUnit(int type)
        {
            string distance = "";
            if (type == 0)
            {
                distance = "m";
            }
            else if (type == 1)
            {
                distance = "in";
            }
            return distance;
        }

        public static float DistanceTransferF(double distance, int type)
        {
            // Input is in tenths of a metre. Example: 25 gives 2.5 m, or 2.5 x 39.3700787 = 98.43
            // in.
            float finalDistance = 0;
            if (type == 0)
            {
                finalDistance = (float)(distance / 10);
            }
            else if (type == 1)
            {
                finalDistance = (float)(distance / 10 * 39.3700787);
            }
            return finalDistance;
        }

        // string
        public static string DistanceTransfer(double distance, int type)
        {
            // String form of DistanceTransferF with one decimal and unit, e.g. 25 and type 1 gives
            // "98.4in".
            string finalDistance = "";
            if (type == 0)
            {
                var tempDistance = distance / 10.0;
                finalDistance = tempDistance.ToString("F1")+"m";
            }
            else if (type == 1)
            {
                finalDistance = (distance / 10.0 * 39.3700787).ToString("F1")+"in";
            }
            return finalDistance;
        }
        // Double
        public static double DistanceReverseTransferF(double distance, int type)
        {
            // Takes metres or inches and returns metres without the tenths factor. Example: 98.425
            // in gives 2.5, not 25.
            double finalDistance = 0;
            if (type == 0)
            {
                finalDistance = distance ;
            }
            else if (type == 1)
            {
                finalDistance = distance / 39.3700787;
            }
            return finalDistance;
        }

        public static string DistanceTransferWithoutUnit(double temp, int type)
        {
            // Same arithmetic as DistanceTransfer but without the unit suffix.
            string finalTemp = "";
            if (type == 0)
            {
                var tempTemp = temp / 10.0;
                finalTemp = tempTemp.ToString("F1");
            }
            else if (type == 1)
            {
                finalTemp = (temp / 10.0 * 39.3700787).ToString("F1");
            }
            return finalTemp;
        }
    }
}
