/*
 * Boolean converter that adds nothing to LocalizedBooleanConverterBase; all behavior is inherited.
 */
namespace RFPV3.GUI.PropertyGridComponent
{
    public class BooleanYesNoConverter : LocalizedBooleanConverterBase
    {
        public BooleanYesNoConverter()
            : base()
        {
        }
    }
}
