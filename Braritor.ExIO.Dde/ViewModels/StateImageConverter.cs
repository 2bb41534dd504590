/*
 * Turns a boolean state into the file name of a state icon for WPF bindings. The binding
 * parameter, compared in lower case, picks the colour pair. A value that is not a bool, null
 * included, makes the unboxing cast throw, and the catch falls back to the gray icon. Converting
 * back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Braritor.ExIO.Dde
{
    public class StateImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var state = (bool)value;
                switch (parameter?.ToString()?.ToLower())
                {
                    case "red":
                        return string.Format("icon-state-{0}.png", state ? "red" : "gray");

                    // With "fail-red", true gives green and false gives red, so the off state
                    // shows as a failure rather than gray.
                    case "fail-red":
                        return string.Format("icon-state-{0}.png", state ? "green" : "red");

                    default:
                        return string.Format("icon-state-{0}.png", state ? "green" : "gray");
                }
            }
            catch (Exception)
            {
                return "icon-state-gray.png";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
