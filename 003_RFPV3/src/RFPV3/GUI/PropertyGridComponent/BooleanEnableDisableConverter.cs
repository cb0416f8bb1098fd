/*
 * Adds no behaviour to LocalizedBooleanConverterBase; its parameterless constructor is empty.
 */
namespace RFPV3.GUI.PropertyGridComponent
{
    public class BooleanEnableDisableConverter : LocalizedBooleanConverterBase
    {
        public BooleanEnableDisableConverter()
        {
        }
    }
}
