/*
 * Defines a hook that takes a property descriptor, the component that owns it and the proposed
 * value, and returns a bool.
 */
namespace CaltaTor.MicomTool.ComponentModel
{
	/// <summary>
	/// プロパティ設定値変更確認プロセッサインターフェイス
	/// </summary>
	public interface IPropertyValueChangeConfirmProcessor
	{
		bool ProcessPropertyValueChange(DynamicPropertyDescriptor descriptor, object component, object newValue);
	}
}
