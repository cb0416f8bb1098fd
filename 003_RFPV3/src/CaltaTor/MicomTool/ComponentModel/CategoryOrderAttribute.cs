using System;

namespace CaltaTor.MicomTool.ComponentModel
{
	/// <summary>Applies when category name string is decorated. The attribute value is used to sort categories.</summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public sealed class CategoryOrderAttribute : Attribute
	{
		#region Member.
		/// <summary>Holds the value of <see cref="Order"/> property.</summary>
		private int categoryOrder;
		#endregion

		#region Properties.
		/// <summary>Gets a value indicating the order of category.</summary>
		/// <remarks>This value is the priority to sort.</remarks>
		public int Order
		{
			get
			{
				return this.categoryOrder;
			}
		}
		#endregion

		#region Constructor.
		/// <summary>Creates CategoryOrderAttribute object.</summary>
		/// <param name="order">The sorting order.</param>
		public CategoryOrderAttribute(int order) : base()
		{
			// Only the first property of each category that carries this value is read. Categories
			// without one are placed after all ordered categories.
			this.categoryOrder = order;
		}
		#endregion
	}
}
