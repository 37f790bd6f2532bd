/*
 * Value converter for bindings that inverts a bool both ways, so true shows as false and back. Any
 * value that is not a bool fails the cast.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace EVTANEX.Utilities
{
    public class NegateBooleanConverter : IValueConverter
    {
        #region IValueConverter implementation

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !((bool)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !((bool)value);
        }

        #endregion
    }
}
