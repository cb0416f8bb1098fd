/*
 * Enum converter that adds no members to LocalizedEnumConverterBase; its constructor only passes
 * the given type to the base.
 */
using CaltaTor.MicomTool.ComponentModel;


namespace RFPV3.GUI.PropertyGridComponent
{
    /// <summary>
    /// SecurityModeType Converter
    /// </summary>
    public class SecurityModeTypeConverter : LocalizedEnumConverterBase
    {
        public SecurityModeTypeConverter(System.Type type)
            : base(type)
        {

        }
    }
}
