using System;

namespace CaltaTor.MicomTool.ComponentModel
{
	/// <summary>Visibility control attribute.</summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public sealed class InvisiblePropertyAttribute : Attribute
	{
		#region Member.
		/// <summary>Holds the value of <see cref="IsInvisible"/> property.</summary>
		private bool isInvisible;
		#endregion

		#region Properties.
		/// <summary>Gets the value that indicates whether it is invisible.</summary>
		public bool IsInvisible
		{
			get
			{
				return this.isInvisible;
			}
		}
		#endregion

		#region Constructors.
		/// <summary>Creates the InvisiblePropertyAttribute.</summary>
		/// <param name="isInvisible">The value that indicates whether it is invisible.</param>
		public InvisiblePropertyAttribute(bool isInvisible)
		{
			// When true, GetAllProperties creates no descriptor, so the property cannot be shown
			// later through SetBrowsableProperty. False acts as if the attribute were absent.
			this.isInvisible = isInvisible;
		}
		#endregion
	}
}
