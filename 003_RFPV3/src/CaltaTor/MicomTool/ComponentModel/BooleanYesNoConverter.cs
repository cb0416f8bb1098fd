using System;
using System.Resources;
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace CaltaTor.MicomTool.ComponentModel
{
	/// <summary>
	/// Provides a converter that converts Boolean values to and from "Yes" or "No" strings.
	/// </summary>
	/// <remarks>This class is not thread-safe.</remarks>	
	public class BooleanYesNoConverter : BooleanConverter
	{
		/// <summary>
		/// Represents the "Yes" string.
		/// </summary>
		public const string VALUE_YES = "Yes";

		/// <summary>
		/// Represents the "No" string.
		/// </summary>
		public const string VALUE_NO = "No";

		/// <summary>
		/// Represents the resource manager for the object.
		/// </summary>
		private static ResourceManager resourceManager = null;
		
		/// <summary>
		/// Gets the localized string from the resource.
		/// </summary>
		/// <param name="value">Boolean value.</param>
		/// <param name="culture">culture</param>
		/// <returns>Resource string</returns>
		protected virtual string GetResourceString(bool value, CultureInfo culture)
		{
			// Create resource manager.
			if(resourceManager == null)
			{
				// Created once on first use and shared by all instances. The base name is this
				// type's full name, looked up in the executing assembly's manifest resources.
				resourceManager = new ResourceManager(typeof(BooleanYesNoConverter).ToString(), System.Reflection.Assembly.GetExecutingAssembly());
			}

			// Find the resource.
			string returnString = value.ToString();
			// The keys are the bool texts "True" and "False". If the lookup throws, the
			// untranslated key text is returned. If the resource set exists but lacks the key,
			// GetString returns null, and so does this method.
			try
			{
				returnString = resourceManager.GetString(value.ToString(), culture);
			}
			catch(ArgumentNullException)
			{
			}
			catch(InvalidOperationException)
			{
			}
			catch(MissingManifestResourceException)
			{
			}
			return returnString;
		}
		
		/// <summary>
		/// Determines whether this converter can convert an object
		/// in the given source type to the native type
		/// of the converter using the context.
		/// </summary>
		/// <param name="context">Object format context</param>
		/// <param name="destinationType">destination object type</param>
		/// <returns>True if this converter can convert an object in the source type to the native type of the converter
		/// using the context; otherwise, false.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if(destinationType == typeof(string))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}
		
		/// <summary>
		/// Returns whether this converter can convert an object of the
		/// given type to the type of this converter.
		/// </summary>
		/// <param name="context">Format context</param>
		/// <param name="sourceType">source object type</param>
		/// <returns>True if the source type is string or the base converter can convert it; otherwise, false.</returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}
		
		/// <summary>
		/// Converts the given object to the converter's native type.
		/// </summary>
		/// <param name="context">Format context</param>
		/// <param name="culture">culture</param>
		/// <param name="value">Format value</param>
		/// <param name="destinationType">destination object type used for conversion</param>
		/// <returns>Returns field if text cannot be recognized, null if converted to text and it's null, bool value if it's converted from text.</returns>
		/// <exception cref="System.ArgumentNullException">Thrown when value is null.</exception>
		/// <exception cref="System.ArgumentNullException">Thrown when destinationType is null.</exception>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// A null value is rejected here instead of being turned into an empty string as the
			// base converter would.
			if(value == null)
			{
				throw new ArgumentNullException("value");
			}
			if(destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}

			// If value is boolean and the destination type is string.
			if(destinationType == typeof(string) && value is Boolean)
			{
				if((bool)value)
				{// The value is true.
					return GetResourceString(true, culture);
				}
				else
				{// The value is false.
					return GetResourceString(false, culture);
				}
			}
			// Non-bool values and non-string targets go to BooleanConverter unchanged.
			return base.ConvertTo(context, culture, value, destinationType);
		}
		
		/// <summary>
		/// Converts the given value object to the converter's native type.
		/// </summary>
		/// <param name="context">Format context</param>
		/// <param name="culture">culture</param>
		/// <param name="value">Format value</param>
		/// <returns>null if the value is not boolean string or is not recognized. true if the value is true, false if the value is false.</returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Both localized texts are fetched first. Either may be null when the resource lacks
			// the key, and a null text is skipped rather than matched.
			string falseResource = ConvertTo(context, culture, false, typeof(string)) as string;
			string trueResource  = ConvertTo(context, culture, true , typeof(string)) as string;
			
			string stringValue = value as string;
			// The comparison is ordinal, so the input must equal the localized text exactly,
			// including case.
			if(falseResource != null && (string.Compare(falseResource, stringValue, StringComparison.Ordinal)) == 0)
			{
				return false;
			}
			if(trueResource  != null && (string.Compare(trueResource , stringValue, StringComparison.Ordinal)) == 0)
			{
				return true ;
			}

			// check value regardless of culture
			if (stringValue != null)
			{
				// The invariant texts "True" and "False" are also accepted, but only in exactly
				// that case.
				if (stringValue == bool.TrueString || stringValue == GetResourceString(true, culture))
				{
					return true;
				}
				else if (stringValue == bool.FalseString || stringValue == GetResourceString(false, culture))
				{
					return false;
				}
			}
			// Anything else, such as other spellings of true or false or a non-string value, is
			// left to BooleanConverter, which throws for input it cannot handle.
			return base.ConvertFrom(context, culture, value);
		}
		
		/// <summary>
		/// Returns a collection of standard values for the data type this validator is designed for.
		/// </summary>
		/// <param name="context">Format Context</param>
		/// <returns>Returns standard values colection.</returns>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// True is listed before false, which sets the order in the drop-down list.
			return new StandardValuesCollection(new bool[2] { true, false });
		}
		
		/// <summary>
		/// Determines whether this converter supports a standard set of values that can be picked from a list.
		/// </summary>
		/// <param name="context">Format Context</param>
		/// <returns>Returns true always.</returns>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	}
}
