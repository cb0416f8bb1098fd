namespace CaltaTor.MicomTool.ComponentModel
{
	/// <summary>
	/// Base of property holders that want to hear that one of their values was set through the
	/// property grid (DynamicPropertyDescriptor.SetValue).
	/// </summary>
	public abstract class AbstractPropertyHolderBase
	{
		public virtual void NotifyPropertyHolderContentChanged()
		{
		}
	}
}
