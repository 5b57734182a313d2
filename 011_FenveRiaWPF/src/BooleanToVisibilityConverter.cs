using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace FenveRia.WPF
{
	/// <summary>
	///	Convert a boolean into a visibility enumeration used to bind to UI elements
	/// </summary>
	public class BooleanToVisibilityConverter : IValueConverter
	{
		#region IValueConverter - Implementation

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			bool val = false;
			if (value is Boolean) val = (bool)value;
			// Null or non-boolean input counts as false. Hidden keeps the element's layout space,
			// unlike Collapsed.
			return val ? Visibility.Visible : Visibility.Hidden;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only Visible converts back to true. Hidden and Collapsed both give false.
			return (value is Visibility && (Visibility)value == Visibility.Visible);
		}

		#endregion
	}
}
