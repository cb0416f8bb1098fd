/*
 * Defines a hook that takes a property descriptor, its component, and the old and new values, and
 * returns nothing.
 */
namespace CaltaTor.MicomTool.ComponentModel
{
	/// <summary>
	/// プロパティ設定値変更通知プロセッサインターフェイス
	/// </summary>
	public interface IPropertyValueChangedNoticeProcessor
	{
		void ProcessPropertyValueChanged(DynamicPropertyDescriptor descriptor, object component, object oldValue, object newValue);
	}
}
