using System;

namespace CaltaTor.MicomTool.ComponentModel
{
	/// <summary>Specifies that a property or event is localized/multilingual supported.</summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public sealed class GlobalizedPropertyAttribute : Attribute
	{
		#region Member.
		/// <see cref="ResourceName"/>
		private string resourceBaseName = null;

		/// <see cref="Name"/>
		private string nameKey = null;

		/// <see cref="Description"/>
		private string descriptionKey = null;

		/// <see cref="Category"/>
		private string categoryKey = null;
		#endregion

		#region Properties.
		/// <summary>Gets the ResourceBaseName which the base name(strings resource file name) to be used.</summary>
		public string ResourceName
		{
			get
			{
				// When null or empty, the resource base name becomes the declaring type's
				// namespace and name joined by a dot.
				return this.resourceBaseName;
			}
			set
			{
				this.resourceBaseName = value;
			}
		}

		/// <summary>Gets a key to the property Name string in the resource which it is defined on.</summary>
		public string Name
		{
			get
			{
				// When null or empty, the property's display name is used as the key.
				return this.nameKey;
			}
			set
			{
				this.nameKey = value;
			}
		}

		/// <summary>Gets a key to a property Description string in the resource which it is defined on.</summary>
		public string Description
		{
			get
			{
				// When null or empty, the key is the display name plus ".Description".
				return this.descriptionKey;
			}
			set
			{
				this.descriptionKey = value;
			}
		}

		/// <summary>Gets a key to a property Category string in the resource which it is defined on.</summary>
		public string Category
		{
			get
			{
				// When null or empty, the key is the original category plus ".Category".
				return categoryKey;
			}
			set
			{
				categoryKey = value;
			}
		}
		#endregion

		#region Constructors.
		/// <summary>Creates a GlobalizedPropertyAttribute instance.</summary>
		public GlobalizedPropertyAttribute()
			: base()
		{
		}
		#endregion
	}
}
