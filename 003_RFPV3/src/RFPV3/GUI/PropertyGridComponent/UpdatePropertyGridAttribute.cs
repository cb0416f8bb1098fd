using System;

namespace RFPV3.GUI.PropertyGridComponent
{
    /// <summary>
    /// PropertyGridを再作成する場合に指定する属性
    /// </summary>
    class UpdatePropertyGridAttribute : Attribute
    {
    }
}
