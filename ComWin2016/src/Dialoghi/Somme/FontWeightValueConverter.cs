/*
 * Maps a bound numeric value to a font weight: any nonzero double gives Bold and zero gives
 * Normal. As a MarkupExtension it returns itself, so XAML can use it inline without declaring a
 * resource.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;


namespace ComWin2016.Dialoghi.Somme
{
	public class FontWeightValueConverter : MarkupExtension, IValueConverter
	{
		public FontWeightValueConverter()
		{
		}

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Unboxing throws when the value is null or is not a boxed double; a boxed int fails
			// too.
			double dData = (double)(value);


			if (dData != 0)
				return new FontWeightConverter().ConvertFromString("Bold");

			return new FontWeightConverter().ConvertFromString("Normal");
		}
		public object ConvertBack(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return this;
		}
	}
}
