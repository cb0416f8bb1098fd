/*
 * Enum converter that only passes the enum type to LocalizedEnumConverterBase, which does all the
 * conversion.
 */
using System;
using CaltaTor.MicomTool.ComponentModel;

namespace RFPV3.GUI.PropertyGridComponent
{
    public class FAWTypeConverter : LocalizedEnumConverterBase
    {
        public FAWTypeConverter(Type type)
            : base(type)
        {
        }
    }
}
