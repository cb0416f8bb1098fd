using System;
using System.Reflection;
using System.ComponentModel;
using System.Runtime.Remoting.Messaging;

namespace CaltaTor.MicomTool.ComponentModel
{
	/// <summary>
	/// Provides basic properties, methods, and an event about a dynamic property holder.
	/// </summary>
	[TypeConverter(typeof(DynamicPropertyTypeConverter))]
	public class DynamicPropertyHolder
	{
		#region Members.
		/// <summary>
		/// Holds the set of the property descriptors.
		/// </summary>
		private PropertyDescriptorCollection descriptors = null;

		/// <summary>
		/// When it is <c>true</c>, the default value could not set. Default value is <c>false</c>.
		/// </summary>
		private bool ignoreSetPropertyDefaultValue = false;
		#endregion

		#region Properties.
		/// <summary>
		/// Gets the PropertyDescriptorCollection which holds property descriptors.
		/// </summary>
		[Browsable(false)]
		[InvisibleProperty(true)]
		public PropertyDescriptorCollection Descriptors
		{
			// The InvisibleProperty attribute keeps this property out of the list that
			// GetAllProperties builds.
			get
			{
				// Built once per instance and cached. All later Set... calls change these same
				// descriptors, and the type converter reads this cache, so run-time read-only,
				// browsable and default changes last for the object's lifetime.
				if (this.descriptors == null)
				{
					this.descriptors = DynamicPropertyTypeConverter.GetAllProperties(this);
				}

				return this.descriptors;
			}
		}
		#endregion

		#region Constructors.
		/// <summary>
		/// Initializes a new instance of the PropertyHolder class.
		/// </summary>
		protected DynamicPropertyHolder()
			: base()
		{
		}
		#endregion

		#region Methods.
		#region Exposed to TypeConverter

		/// <summary>
		/// Gets the localized display name for the specified property.
		/// </summary>
		/// <returns>The localized display name for the specified property.</returns>
		/// <param name="propertyName">The name of the target property.</param>
		/// <remarks>If no display name, returns <c>null</c>. If the specified property does not exist, returns <c>null</c>.</remarks>
		public string GetPropertyLocalizedDisplayName(string propertyName)
		{
			// An unknown name, or a descriptor that is not a DynamicPropertyDescriptor, gives null
			// here. The other lookups below likewise return false or do nothing.
			DynamicPropertyDescriptor pd = this.Descriptors[propertyName] as DynamicPropertyDescriptor;

			if (pd != null)
			{
				return pd.DisplayName;
			}

			return null;
		}

		/// <summary>
		/// Gets the localized description for the specified property.
		/// </summary>
		/// <returns>The localized description for the specified property.</returns>
		/// <param name="propertyName">The name of the target property.</param>
		/// <remarks>If no description, returns <c>null</c>. If the specified property does not exist, returns <c>null</c>.</remarks>
		public string GetPropertyLocalizedDescription(string propertyName)
		{
			DynamicPropertyDescriptor pd = this.Descriptors[propertyName] as DynamicPropertyDescriptor;

			if (pd != null)
			{
				return pd.Description;
			}

			return null;
		}

		/// <summary>
		/// Gets the default value for the specified property.
		/// </summary>
		/// <param name="propertyName">The name of the target property.</param>
		/// <returns>The default value for the specified property.</returns>
		/// <remarks>If no default value, returns <c>null</c>. If the specified property does not exist, returns <c>null</c>.</remarks>
		public object GetPropertyDefaultValue(string propertyName)
		{
			DynamicPropertyDescriptor pd = this.Descriptors[propertyName] as DynamicPropertyDescriptor;

			if (pd != null)
			{
				return pd.DefaultValue;
			}

			return null;
		}

		/// <summary>
		/// Initializes the specified property value.
		/// </summary>
		/// <param name="propertyName">The name of the target property.</param>
		public void InitializePropertyValue(string propertyName)
		{
			DynamicPropertyDescriptor pd = this.Descriptors[propertyName] as DynamicPropertyDescriptor;

			if (pd != null)
			{
				// ResetValue does nothing when the property is read-only, has no default, or
				// already holds its default.
				pd.ResetValue(this);
			}
		}

		/// <summary>
		/// Gets a value indicating whether this property should be visible in an property grid UI.
		/// </summary>
		/// <param name="propertyName">The name of the target property.</param>
		/// <returns><c>true</c> if the specified property is browsable, otherwise <c>false</c>.</returns>
		public bool IsBrowsableProperty(string propertyName)
		{
			DynamicPropertyDescriptor pd = this.Descriptors[propertyName] as DynamicPropertyDescriptor;

			return (pd != null && pd.IsBrowsable);
		}

		/// <summary>
		/// Gets a value indicating whether the default value of specified property is different from the current value of specified property.
		/// </summary>
		/// <param name="propertyName">The name of the target property.</param>
		/// <returns><c>true</c> if the default value of specified property is different from the current value of specified property,
		/// otherwise <c>false</c>.</returns>
		public bool IsDifferentFromDefaultValue(string propertyName)
		{
			DynamicPropertyDescriptor pd = this.Descriptors[propertyName] as DynamicPropertyDescriptor;

			// Compares even when no default exists. DefaultValue is then null, so a property
			// holding 5 reports true and one holding null reports false.
			return (pd != null && !object.Equals(pd.DefaultValue, pd.GetValue(this)));
		}

		/// <summary>
		/// Gets a value indicating whether this property is read only.
		/// </summary>
		/// <param name="propertyName">The name of the target property.</param>
		/// <returns><c>true</c> if the specified property is read-only; otherwise, <c>false</c>.</returns>
		public bool IsReadOnlyProperty(string propertyName)
		{
			DynamicPropertyDescriptor pd = this.Descriptors[propertyName] as DynamicPropertyDescriptor;

			return (pd != null && pd.IsReadOnly);
		}

		/// <summary>
		/// Sets a value that indicates whether the specified property is browsable in a property grid.
		/// </summary>
		/// <param name="propertyName">The name of the target property.</param>
		/// <param name="flag"><c>true</c> if the specified property is browsable in a property grid, otherwise <c>false</c>.</param>
		public void SetBrowsableProperty(string propertyName, bool flag)
		{
			DynamicPropertyDescriptor pd = this.Descriptors[propertyName] as DynamicPropertyDescriptor;

			if (pd != null)
			{
				pd.SetBrowsable(flag);
			}
		}

		/// <summary>
		/// Sets a value that whether the default value could be set or not.
		/// </summary>
		protected bool IgnoreSetPropertyDefaultValue
		{
			get
			{
				return this.ignoreSetPropertyDefaultValue;
			}
			set
			{
				this.ignoreSetPropertyDefaultValue = value;
			}
		}

		/// <summary>
		/// Sets a value that is the default value of the specified property.
		/// </summary>
		/// <param name="propertyName">The name of the target property.</param>
		/// <param name="value">The default value of the specified property.</param>
		public void SetPropertyDefaultValue(string propertyName, object value)
		{
			// While you set the internal flag "ignoreSetPropertyDefaultValue" true, the set process is not done.
			// Then kept the previous value.
			if (this.ignoreSetPropertyDefaultValue == true)
			{
				return;
			}

			DynamicPropertyDescriptor pd = this.Descriptors[propertyName] as DynamicPropertyDescriptor;

			if (pd != null)
			{
				pd.SetDefaultValue(value);
			}
		}

		/// <summary>
		/// Sets a value that indicates that the specified property is read-only.
		/// </summary>
		/// <param name="propertyName">The name of the target property.</param>
		/// <param name="flag"><c>true</c> if the specified property is read-only; otherwise, <c>false</c>.</param>
		public void SetReadOnlyProperty(string propertyName, bool flag)
		{
			DynamicPropertyDescriptor pd = this.Descriptors[propertyName] as DynamicPropertyDescriptor;

			if (pd != null)
			{
				pd.SetReadOnly(flag);
			}
		}
		#endregion

		#region Event occurs when a property value changed. (Exposed to TypeConverter.)
		/// <summary>
		/// Occurs when a property value changed.
		/// </summary>
		internal event PropertyChangedEventHandler SetPropertyCalled = null;
		#endregion

		#region Hook method calls
		/// <summary>
		/// Process a specified call before context switch.
		/// </summary>
		/// <param name="message">The method call message to be processed.</param>
		/// <remarks>This method is used to eliminate transparent proxy overhead.
		/// More information refer to the below MSDN article:
		/// http://msdn.microsoft.com/msdnmag/issues/01/09/net/default.aspx?print=true </remarks>
		protected virtual void Preprocess(IMethodCallMessage message)
		{
		}

		/// <summary>
		/// Process a specified call after context switch.
		/// </summary>
		/// <param name="message">The method call message to be processed.</param>
		/// <param name="defaultReturnMessage">The object indicates the default value of return expected to be returned from Invoke.</param>
		/// <returns>An appropriate message must be returned.</returns>
		/// <remarks>This method is used to eliminate transparent proxy overhead.
		/// More information refer to the below MSDN article:
		/// http://msdn.microsoft.com/msdnmag/issues/01/09/net/default.aspx?print=true </remarks>
		protected virtual IMessage PostProcess(IMethodCallMessage message, IMethodReturnMessage defaultReturnMessage)
		{
			MethodBase method = message.MethodBase;
			try
			{
				string methodName = method.Name;

				// Only setter calls count, so "set_Port" becomes "Port". The length check rules
				// out a method named just "set_".
				if (methodName.Length > 4 && methodName.StartsWith("set_", StringComparison.Ordinal))
				{
					methodName = methodName.Substring(4);

					// GetProperty throws AmbiguousMatchException when the name matches more than
					// one property. That exception is swallowed below, and no event is raised.
					if (method.DeclaringType.GetProperty(methodName) != null)
					{
						if (this.SetPropertyCalled != null)
						{
							// The event carries only the bare property name. The new value has to
							// be read from the holder.
							this.SetPropertyCalled.Invoke(this, new PropertyChangedEventArgs(methodName));
						}
					}
				}
			}
			catch (AmbiguousMatchException)
			{
			}
			// The return message is passed through unchanged, so the caller sees the setter's own
			// result.
			return defaultReturnMessage;
		}
		#endregion
		#endregion
	}
}
