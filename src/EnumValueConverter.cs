/*
 * WPF binding converter that turns a boxed EnumMcTree into its integer value, such as floder to 1;
 * converting back is not supported.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace CleanBackup
{
    public class EnumValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (int)(EnumMcTree)value;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }      
    }
}
