using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace RFPV3.GUI.PropertyGridComponent
{
    /// <summary>
    /// Converter class where Yes/No expression localization support is given to Boolean value.
    /// </summary>
    public class LocalizedBooleanConverterBase : BooleanConverter
    {
        /// <summary>
        /// Character string of a basic "yes"
        /// </summary>
        public const string VALUE_YES = @"Yes";
        /// <summary>
        /// Character string of a basic "no"
        /// </summary>
        public const string VALUE_NO = @"No";

        /// <summary>
        /// Resource manager table.
        /// </summary>
        private static Dictionary<string, Dictionary<Assembly, ResourceManager>> resourceManagerTable;
        /// <summary>
        /// Get the ResourceManager that use in this class.
        /// </summary>
        private static Dictionary<string, Dictionary<Assembly, ResourceManager>> ResourceManagerTable
        {
            // The table is created on first use and never replaced, so every converter instance
            // shares one cache for the life of the process. Nothing here locks it, so it is only
            // filled from one thread at a time.
            get
            {
                if (resourceManagerTable == null)
                {
                    resourceManagerTable = new Dictionary<string, Dictionary<Assembly, ResourceManager>>();
                }
                return resourceManagerTable;
            }
        }

        /// <summary>
        /// Attain the resource manager with the cache.
        /// </summary>
        /// <param name="resourceType">The resource type is acquired with <c>System.Type.ToString()</c> method.</param>
        /// <param name="assembly">
        /// An assembly corresponding to the resource type. Usually, <c>Assembly.GetExecutingAssembly()</c> is used.
        /// </param>
        /// <returns>
        /// ResourceManager.
        /// </returns>
        private static ResourceManager getResourceManager(string resourceType, Assembly assembly)
        {
            // A hit needs both levels: the same resource type name and the same assembly. The same
            // name from another assembly gets its own manager.
            if (ResourceManagerTable.ContainsKey(resourceType) && ResourceManagerTable[resourceType].ContainsKey(assembly))
            {
                return ResourceManagerTable[resourceType][assembly];
            }

            // The manager is built only on a cache miss. Its resources load lazily, so a missing
            // resource file shows up later, in GetString, not here.
            ResourceManager rm = new ResourceManager(resourceType, assembly);

            // The outer entry may already exist for another assembly. Adding it again would throw,
            // so it is only created when absent.
            if (!ResourceManagerTable.ContainsKey(resourceType))
            {
                ResourceManagerTable.Add(resourceType, new Dictionary<Assembly, ResourceManager>());
            }
            ResourceManagerTable[resourceType].Add(assembly, rm);

            return rm;
        }

        /// <summary>
        /// Get the character string of the specific thing which expresses a Boolean value.
        /// </summary>
        /// <param name="value">a Boolean value.</param>
        /// <param name="culture">CultureInfo.</param>
        /// <returns>
        /// The character string of the specific thing which expresses a Boolean value.
        /// </returns>
        [SuppressMessage("Microsoft.Performance", "CA1806:DoNotIgnoreMethodResults", Justification = "There is not resource file for specific culture currently. ")]
        protected virtual string GetResourceString(bool value, CultureInfo culture)
        {
            string result;

            // The resource name is the runtime type's full name, so each derived converter reads
            // its own resource file, looked up in the assembly that holds this class.
            ResourceManager rm = getResourceManager(this.GetType().ToString(), Assembly.GetExecutingAssembly());
            // This is the fallback if the lookup throws: "True" or "False" from bool.ToString.
            result = value.ToString();

            try
            {
                // GetString returns null, not an exception, when the key is absent. In that case
                // the result is null rather than the fallback.
                result = rm.GetString(value.ToString(), culture);
            }
            catch (ArgumentNullException)
            {
            }
            catch (InvalidOperationException)
            {
            }
            catch (MissingManifestResourceException)
            {
            }

            return result;
        }

        /// <summary>
        /// Get a value indicating whether the converter can perform the conversion.
        /// </summary>
        /// <param name="context">A <c>ITypeDescriptorContext</c>.</param>
        /// <param name="destinationType">A <c>Type</c> representing the type you want to convert to.</param>
        /// <returns>
        /// A value indicating whether the conversion is possible; it returns true if so; otherwise, false.
        /// </returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Get a value indicating whether this converter can convert an object in the given source type to the native type
        /// of the converter.
        /// </summary>
        /// <param name="context">A <c>ITypeDescriptorContext</c>.</param>
        /// <param name="sourceType">The <c>Type</c>  you want to convert.</param>
        /// <returns>
        /// It return true if this converter can perform the conversion; otherwise, return false.
        /// </returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        /// <param name="context">A <c>ITypeDescriptorContext</c>.</param>
        /// <param name="culture">A <c>CultureInfo</c> object. If null is passed, the current culture is assumed.</param>
        /// <param name="value">The <c>Object</c> to convert.</param>
        /// <param name="destinationType">The type to convert the value parameter to.</param>
        /// <returns>
        /// An object that represents the converted value.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// The destinationType parameter is null.
        /// The value parameter is null.
        /// </exception>
        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes", Justification = "There is no exception definition that processes this in FCL for the present.")]
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value == null)
            {
                // If a null reference is passed as a value object, processing cannot be continued.
                throw new ArgumentNullException("value");
            }

            if (destinationType == null)
            {
                // If a null reference is passed as the conversion type, processing cannot be continued.
                throw new ArgumentNullException("destinationType");
            }

            // Only a real bool going to string is localized. Any other pair goes to
            // BooleanConverter, which gives the invariant "True" or "False".
            if (destinationType == typeof(string) && value is bool)
            {
                if ((bool)value)
                {
                    // True is acquired from resources.
                    return this.GetResourceString(true, culture);
                }
                else
                {
                    // False is acquired from resources.
                    return this.GetResourceString(false, culture);
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Converts the given object to the converter's native type.
        /// </summary>
        /// <param name="context">A <c>ITypeDescriptorContext</c>.</param>
        /// <param name="culture">The <c>CultureInfo</c> class to use as the current culture.</param>
        /// <param name="value">The <c>Object</c> to convert.</param>
        /// <returns>
        /// An object that represents the converted value.
        /// </returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Each call goes through ConvertTo, so the strings match what the grid displays. Null
            // values are never passed here, so ConvertTo's null check cannot fire.
            string falseString = this.ConvertTo(context, culture, false, typeof(string)) as string;
            string trueString = this.ConvertTo(context, culture, true, typeof(string)) as string;
            string val = value as string;

            // Matching is ordinal and case-sensitive, so "yes" does not match "Yes". A null
            // falseString, from a missing resource, skips this test instead of matching a null
            // input.
            if (falseString != null && string.Compare(falseString, val, StringComparison.Ordinal) == 0)
            {
                // When in False
                return false;
            }
            if (trueString != null && string.Compare(trueString, val, StringComparison.Ordinal) == 0)
            {
                // When in True
                return true;
            }

            // This second pass accepts the invariant "True" or "False" even when the displayed
            // text is localized, so values typed or stored in that form still parse.
            if (val != null)
            {
                if (val == bool.TrueString || val == this.GetResourceString(true, culture))
                {
                    return true;
                }
                else if (val == bool.FalseString || val == this.GetResourceString(false, culture))
                {
                    return false;
                }
            }

            // Anything else, including null or unrecognised text, is left to BooleanConverter,
            // which parses "true" or "false" and throws on other input.
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Get the collection of standard values (true and false) for the Boolean data type.
        /// </summary>
        /// <returns>
        /// A collection that holds the standard Boolean values.
        /// </returns>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The order here sets the drop-down order: true is listed first.
            return new StandardValuesCollection(new bool[] { true, false });
        }

        /// <summary>
        /// Return whether this converter supports a standard set of values that can be picked from a list.
        /// </summary>
        /// <returns>
        /// Always true.
        /// </returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
