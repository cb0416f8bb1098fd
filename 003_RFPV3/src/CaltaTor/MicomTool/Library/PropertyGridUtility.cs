using System.ComponentModel;
using System.Windows.Forms;

namespace CaltaTor.MicomTool.Library
{
	public static class PropertyGridUtility
	{
		/// <summary>
		/// True when the context is the root entry of a grid showing several objects at once.
		/// </summary>
		public static bool IsMultiSelectRootGridEntry(ITypeDescriptorContext context)
		{
			GridItem item = context as GridItem;
			return item != null && item.Parent == null && item.GridItemType == GridItemType.Root && context.Instance is object[];
		}
	}
}
