using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Resources;
using System.Reflection;
using System.Globalization;

namespace CaltaTor.MicomTool.ComponentModel
{
    /// <summary>
    /// Provides a type converter to convert enum objects to and from various other representations.
    /// </summary>
    public class LocalizedEnumConverterBase : System.ComponentModel.EnumConverter
    {
        /// <summary>
        /// 多言語リソースを保持している Dictionary です。
        /// キーにはリソースファイル名を、要素には Dictionary を保持します。
        /// </summary>
        static Dictionary<string, Dictionary<Assembly, ResourceManager>> resourceManagerTable;

        /// <summary>
        /// Created on first access. There is no lock, so first use and later additions are expected
        /// to happen on one thread, the UI thread.
        /// </summary>
        static Dictionary<string, Dictionary<Assembly, ResourceManager>> ResourceManagerTable
        {
            get
            {
                //存在すればそれを返す
                if (resourceManagerTable is null)
                {
                    resourceManagerTable = new Dictionary<string, Dictionary<Assembly, ResourceManager>>();
                }
                return resourceManagerTable;
            }
        }

        /// <summary>
        /// Caches one ResourceManager per resource base name and assembly pair. Repeated lookups
        /// for the same converter type therefore reuse the same manager and do not reload the
        /// resource set.
        /// </summary>
        static ResourceManager getResourceManager(string resourceType, Assembly assembly)
        {
            //既存の ResourceManager を検索し、存在すればそれを返す
            if (ResourceManagerTable.ContainsKey(resourceType) && ResourceManagerTable[resourceType].ContainsKey(assembly))
            {
                return ResourceManagerTable[resourceType][assembly];
            }

            // The resource base name is the full type name of the converter. A derived converter
            // therefore needs a .resources file embedded under exactly that name.
            ResourceManager resourceManager = new ResourceManager(resourceType, assembly);
            if (!ResourceManagerTable.ContainsKey(resourceType))
            {
                ResourceManagerTable.Add(resourceType, new Dictionary<Assembly, ResourceManager>());
            }
            // This runs only after the ContainsKey check, so Add never meets a duplicate key
            // unless two threads race here.
            ResourceManagerTable[resourceType].Add(assembly, resourceManager);

            return resourceManager;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CaltaTor.MicomTool.ComponentModel.LocalizedEnumConverterBase" /> class.
        /// </summary>
        /// <param name="type">A <see cref="T:System.Type" /> that represents the type of enumeration to associate with this enumeration converter.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// 	<paramref name="type" /> is null.
        /// </exception>
        /// <exception cref="T:System.ArgumentException">
        /// 	<paramref name="type" /> is not an enum.
        /// </exception>
        public LocalizedEnumConverterBase(Type type)
            : base(type)
        {
        }

        /// <summary>
        /// 指定されたキーのメッセージを、指定されたコンテキストに基づいて取得します。
        /// </summary>
        /// <param name="key">取得するメッセージに対応するリソースのキー。</param>
        /// <param name="culture">特定のリソースのオーバーライド時に使用する カルチャ情報。null が渡された場合、<see cref="CultureInfo.CurrentUICulture"/> が使用されます。
        /// </param>
        /// <returns>
        /// 指定されたキー、および必要に応じて指定されたカルチャに基づいてフォーマットされた文字列。
        /// </returns>
        /// <remarks>
        /// 取得に失敗した場合、キーをそのまま返します。
        /// </remarks>
        private string getResourceString(string key, CultureInfo culture)
        {
            string returnValue;

            // This uses the executing assembly, which is the one that defines this base class.
            // Resources for derived converters have to be embedded in that assembly, not in the
            // one declaring the subclass.
            ResourceManager manager = getResourceManager(this.GetType().ToString(), System.Reflection.Assembly.GetExecutingAssembly());

            //メッセージを取得する
            try
            {
                // GetString returns null when the key is absent but the resource set exists; that
                // falls back to the key as well.
                returnValue = manager.GetString(key, culture) ?? key;
            }
            // 引数で渡された name または culture が null 参照です。
            catch (ArgumentNullException)
            {
                returnValue = key;
            }
            // 指定されたリソースが GetString(String, CultureInfo) オーバーロードでは 
            // 文字列として返されません。
            catch (InvalidOperationException)
            {
                returnValue = key;
            }
            // 特定の culture に対するアプリケーションの既定のリソースが
            // リソース ファイル内に見つかりませんでした。
            catch (MissingManifestResourceException)
            {
                // With no neutral resources at all, the enum member name is shown unchanged rather
                // than throwing.
                returnValue = key;
            }
            return returnValue;
        }

        /// <summary>
        /// Returns a value indicating whether this type converter can convert an object to the 
        /// given destination type using the context.
        /// </summary>
        /// <returns>
        /// True if the converter can convert the object to the specified type, otherwise false.
        /// </returns>
        /// <param name="context">
        /// An System.ComponentModel.ITypeDescriptorContext that provides a format context.
        /// </param>
        /// <param name="destinationType">
        /// The System.Type to convert the value parameter to.
        /// </param>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Returns a value indicating whether this converter can convert an object in the given source type to the 
        /// native type of the property using the context.
        /// </summary>
        /// <returns>
        /// True if this converter can perform the conversion, otherwise false.
        /// </returns>
        /// <param name="context">
        /// An System.ComponentModel.ITypeDescriptorContext that provides a format context.
        /// </param>
        /// <param name="sourceType">
        /// A System.Type that represents the type you want to convert from.
        /// </param>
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
        /// <returns>
        /// An <see cref="Object" /> that represents the converted value.
        /// </returns>
        /// <param name="context">An <see cref="ITypeDescriptorContext" /> that provides a format context.</param>
        /// <param name="culture">A <see cref="CultureInfo" />. If null is passed, the current culture is assumed.</param>
        /// <param name="value">The <see cref="Object" /> to convert.</param>
        /// <param name="destinationType">The <see cref="Type" /> to convert the <paramref name="value" /> parameter to.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// 	<paramref name="destinationType" /> is null.
        /// </exception>
        /// <exception cref="T:System.ArgumentException">
        /// 	<paramref name="value" /> is not a valid value for the enum.
        /// </exception>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if ((destinationType == typeof(string)) && (value != null) && (value.GetType() == this.EnumType))
            {
                // The enum member name is used as the resource key. For example, a member named
                // Foo is displayed as the string stored under key "Foo". A value with no named
                // member gives a null name, which falls back to that null key.
                return getResourceString(Enum.GetName(this.EnumType, value), culture);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Converts the given object to the converter's native type, using the specified context and culture information.
        /// </summary>
        /// <returns>
        /// An <see cref="Object" /> that represents the converted value.
        /// </returns>
        /// <param name="context">An <see cref="ITypeDescriptorContext" /> that provides a format context.</param>
        /// <param name="culture">The <see cref="CultureInfo" /> to use as the current culture.</param>
        /// <param name="value">The <see cref="Object" /> to convert.</param>
        /// <exception cref="T:System.FormatException">
        /// 	<paramref name="value" /> is not a valid value for the target type.
        /// </exception>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string valueStr = value as string;
            if (valueStr != null)
            {
                // This is a reverse lookup by comparing localized text. If two members share the
                // same translation, the first in Enum.GetValues order wins.
                foreach (object ev in Enum.GetValues(EnumType))
                {
                    // This must use the same culture as ConvertTo, or text produced in one
                    // language will not match here.
                    if (valueStr == getResourceString(ev.ToString(), culture))
                    {
                        return ev;
                    }
                }
            }
            // Strings that match no localized text, and non-string inputs, fall back to
            // EnumConverter. It accepts member names, so untranslated text still parses.
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Returns whether this object supports a standard set of values that can be picked from a list.
        /// </summary>
        /// <returns>
        /// Always true.
        /// </returns>
        /// <param name="context">An <see cref="ITypeDescriptorContext" /> that provides a format context.</param>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Only supported is declared here. Exclusive is left to the base, so typed text is not
            // necessarily restricted to the list.
            return true;
        }
    }
}
