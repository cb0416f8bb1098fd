using System;
using System.Drawing;
using System.Reflection;
using System.ComponentModel;
using System.Drawing.Design;

namespace CaltaTor.MicomTool.ComponentModel
{
	/// <summary>
	/// Provides information about a property. With the holding of attributes in the DynamicPropertyAttributes, it's possible
	/// to reject the attributes of the original property. 
	/// </summary>
	public sealed class DynamicPropertyDescriptor : PropertyDescriptor
	{
		/// <summary>
		/// The original PropertyDescriptor.
		/// </summary>
		private PropertyDescriptor reflectDescriptor;

		/// <summary>
		/// The attributes of the current member.
		/// </summary>
		private DynamicPropertyAttributes dynamicAttributes;

		/// <summary>
		/// Indicates whether a default value was set explicitly.
		/// </summary>
		private bool defaultValueExist;

		/// <summary>
		/// Indicates whether the category attribute was already changed.
		/// </summary>
		private bool categoryForceChanged;

		/// <summary>
		/// Indicates whether the description was already requested.
		/// </summary>
		private bool descriptionForceChanged;

		/// <summary>
		/// Creates a DynamicPropertyDescriptor instance.
		/// </summary>
		/// <param name="descriptor">The original PropertyDescriptor.</param>
		/// <param name="dynamicAttributes">The DynamicProeprtyAttribute instance which holds the attributes.</param>
		public DynamicPropertyDescriptor(PropertyDescriptor descriptor, DynamicPropertyAttributes dynamicAttributes)
			: base(descriptor)
		{
			// The wrapped descriptor still does the real get and set. This class only replaces
			// metadata and adds hooks around SetValue.
			this.reflectDescriptor = descriptor;
			this.dynamicAttributes = dynamicAttributes;

			// GetAllProperties always passes a non-null instance. Its read-only flag is pushed
			// into the attribute array at once, so Attributes agrees with IsReadOnly.
			if (this.dynamicAttributes != null)
			{
				// Apply 'DynamicPropertyAttribute.IsReadOnly' value to the original attributes.
				this.forceChangingReadOnlyAttribute(this.dynamicAttributes.IsReadOnly);
			}
		}

		/// <summary>
		/// Applies given value to the attributes of the current member.
		/// </summary>
		/// <param name="isReadOnly"><c>true</c> to sey ReadOnlyAttribute to the original attributes, otherwise <c>false</c>.</param>
		private void forceChangingReadOnlyAttribute(bool isReadOnly)
		{
			// Only ReadOnlyAttribute entries already present are replaced. If the property carried
			// none, none is added, and only IsReadOnly reflects the flag.
			for (int n = 0; n < this.AttributeArray.Length; ++n)
			{
				if (this.AttributeArray[n] is ReadOnlyAttribute)
				{
					this.AttributeArray[n] = new ReadOnlyAttribute(isReadOnly);
				}
			}

			this.CreateAttributeCollection();
		}

		// These members are called through TypeConverter.

		#region Overriding of the PropertyDescriptor.
		/// <summary>
		/// Determines a value indicating whether resetting an object changes its value.
		/// </summary>
		/// <param name="component">The component to test for reset capability.</param>
		/// <returns><c>true</c> if 'IsDefaultValueExist' property value is <c>true</c> and the current value and default vale is different,
		/// otherwise <c>false</c>.</returns>
		public override bool CanResetValue(object component)
		{
			// A read-only property never resets, and neither does one already equal to its
			// default. The grid's Reset command is disabled in both cases.
			if (this.IsDefaultValueExist && !this.IsReadOnly && !object.Equals(this.DefaultValue, this.GetValue(component)))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Gets the current value of the property on a component.
		/// </summary>
		/// <param name="component">The component with the property for which to retrieve the value.</param>
		/// <returns>The value of a property for a given component.</returns>
		public override object GetValue(object component)
		{
			return this.reflectDescriptor.GetValue(component);
		}

		/// <summary>
		/// Resets the value for this property of the component to the default value.
		/// </summary>
		/// <param name="component">The component with the property value that is to be reset to the default value.</param>
		public override void ResetValue(object component)
		{
			// Goes through SetValue, so the confirm and change-notice hooks run for a reset just
			// as for an edit.
			if (this.CanResetValue(component))
			{
				this.SetValue(component, this.DefaultValue);
			}
		}

		/// <summary>
		/// Determines a value indicating whether the value of this property needs to be persisted.
		/// </summary>
		/// <param name="component">The component with the property to be examined for persistence.</param>
		/// <returns><c>true</c> if no default value exists or the current value and default value are different,
		/// otherwise <c>false</c>.</returns>
		public override bool ShouldSerializeValue(object component)
		{
			// Without a default the value is always persisted. Unlike CanResetValue, the read-only
			// state is not considered.
			return (!this.IsDefaultValueExist || !object.Equals(this.DefaultValue, this.GetValue(component)));
		}

		/// <summary>
		///  Sets the value of the component to a different value.
		/// </summary>
		/// <param name="component">The component with the property value that is to be set.</param>
		/// <param name="value">The new value.</param>
		public override void SetValue(object component, object value)
		{
			AbstractPropertyHolderBase propertyHolder;
			object oldValue;

			// check whether the processing will be interrupted or not, and call a special method if it's necessary.
			if(this.Attributes[typeof(PropertyValueChangeConfirmAttribute)] is PropertyValueChangeConfirmAttribute)
			{
				// The processor can veto the change by returning false. Nothing is then written
				// and no notifications are sent. Components without the attribute or the interface
				// are never asked.
				IPropertyValueChangeConfirmProcessor _target = component as IPropertyValueChangeConfirmProcessor;
				if ((_target != null) && (_target.ProcessPropertyValueChange(this, component, value) == false))
				{// cancel a processing of this method
					return;
				}
			}

			// Read before the write so the changed notice below can pass both the old and the new
			// value.
			oldValue = this.GetValue(component);
			this.reflectDescriptor.SetValue(component, value);

			// invoke 'IPropertyHolderContentChangedNoticeReceiver.NotifyPropertyHolderContentChanged'
			propertyHolder = component as AbstractPropertyHolderBase;
			// The holder is notified after the write and before the per-property notice, whether
			// or not the value actually differs.
			if(propertyHolder != null)
			{
				propertyHolder.NotifyPropertyHolderContentChanged();
			}

			if (this.Attributes[typeof(PropertyValueChangedNoticeAttribute)] is PropertyValueChangedNoticeAttribute)
			{
				// Runs only when the property carries PropertyValueChangedNoticeAttribute and the
				// component implements the processor interface.
				IPropertyValueChangedNoticeProcessor _target = component as IPropertyValueChangedNoticeProcessor;
				if (_target != null )
				{
					_target.ProcessPropertyValueChanged(this, component, oldValue, value);
				}
			}
		}

		//  These members aren't called from TypeConverter methods.

		/// <summary>
		/// Gets the name of the category in which to group the property.
		/// </summary>
		/// <remarks>If the category has the CategoryOrderAttribute, the original(property parents) category name and category order
		/// will be used to sort the categories.</remarks>
		public override string Category
		{
			get
			{
				// Must run before the category is read, so the CategoryAttribute in Attributes
				// carries the same text that is returned here.
				this.UpdateCategoryResource();
				return this.dynamicAttributes.Category;
			}
		}

		/// <summary>
		/// Update CategoryAttribute resource because if PropertyHolder's parents language is changed,
		/// UpdateCategoryResource method can change this attribute value.
		/// </summary>
		internal void UpdateCategoryResource()
		{
			string resouceValueCategory = dynamicAttributes.Category;

			// Runs only once per descriptor. Later calls leave the CategoryAttribute untouched
			// even if dynamicAttributes.Category would now give other text.
			if (!this.categoryForceChanged)
			{
				this.categoryForceChanged = true;

				// Only a CategoryAttribute declared on the property itself counts, because inherit
				// is false.
				if (this.ComponentType.GetProperty(this.Name).GetCustomAttributes(typeof(CategoryAttribute), false).Length > 0)
				{
					DynamicPropertyDescriptor.forceChangingCategoryAttribute(this.Attributes[typeof(CategoryAttribute)] as CategoryAttribute, resouceValueCategory);
				}
			}
		}

		/// <summary>
		/// Forces changes the category of the specified category attribute.
		/// </summary>
		/// <param name="categoryAttribute">The target CategoryAttribute.</param>
		/// <param name="renewalValue">The new value of the CategoryAttribute's Category property value.</param>
		private static void forceChangingCategoryAttribute(CategoryAttribute categoryAttribute, string renewalValue)
		{
			if (categoryAttribute == null)
			{
				return;
			}

			try
			{
				// Writes CategoryAttribute's private fields through reflection. Marking it
				// localized stops it from localizing its own text again, and the category value is
				// replaced outright.
				categoryAttribute.GetType().GetField("localized", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(categoryAttribute, true);
				categoryAttribute.GetType().GetField("categoryValue", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(categoryAttribute, renewalValue);
			}
			catch (Exception ex)
			{
				// Only exceptions of exactly type Exception or SystemException are rethrown. Every
				// derived type is swallowed, including the NullReferenceException raised when a
				// field is not found, and the category text then stays as it was.
				if (ex.GetType() == typeof(Exception) || ex.GetType() == typeof(SystemException))
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Gets the ComponentType used to locate the members.
		/// </summary>
		public override Type ComponentType
		{
			get
			{
				return this.reflectDescriptor.ComponentType;
			}
		}

		/// <summary>
		/// Gets the default value. If the default value is not exist, returns <c>null</c>.
		/// </summary>
		/// <remarks>When <c>this.IsDefaultValueExist</c> property is <c>false</c>, this property returns <c>null</c>.</remarks>
		public object DefaultValue
		{
			get
			{
				// True either after SetDefaultValue or when the wrapped property has a
				// DefaultValueAttribute, whose value getPropertyAttributes copied into
				// dynamicAttributes.
				if (this.IsDefaultValueExist)
				{
					// In case of property value type object and DefaultValueAttribute.Value was null,
					//     this property always returns DefualtValueAttribute.Value.
					return this.dynamicAttributes.DefaultValue;
				}

				return null;
			}
		}

		/// <summary>
		/// Gets a value indicating whether a default value exists.
		/// </summary>
		public bool IsDefaultValueExist
		{
			get
			{
				// ClearDefaultValue only clears this flag. A DefaultValueAttribute still makes
				// this true, and DefaultValue then returns the last stored value, which may be one
				// given to SetDefaultValue.
				if (this.defaultValueExist)
				{
					return true;
				}

				// Checks the wrapped descriptor's attributes, not this descriptor's.
				foreach (Attribute attribute in this.reflectDescriptor.Attributes)
				{
					if (attribute is DefaultValueAttribute)
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Gets a description of the member.
		/// </summary>
		public override string Description
		{
			get
			{
				string description = this.dynamicAttributes.Description;

				if (!this.descriptionForceChanged)
				{
					this.descriptionForceChanged = true;
				}

				return description;
			}
		}

		/// <summary>
		/// Gets the name that can be displayed in a window, such as a Properties window.
		/// </summary>
		public override string DisplayName
		{
			get
			{
				return this.dynamicAttributes.DisplayName;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this member should be visible in an property browsing UI.
		/// </summary>
		public override bool IsBrowsable
		{
			get
			{
				return this.dynamicAttributes.IsBrowsable;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this member should be set only at design time.
		/// </summary>
		public override bool IsReadOnly
		{
			get
			{
				return this.dynamicAttributes.IsReadOnly;
			}
		}

		/// <summary>
		/// Gets the DynamicPropertyAttributes instance of the current member.
		/// </summary>
		public DynamicPropertyAttributes DynamicPropertyAttributes
		{
			get
			{
				return this.dynamicAttributes;
			}
		}

		/// <summary>
		/// Gets an instance of the given editor type..
		/// </summary>
		/// <param name="editorBaseType">The base type of editor(s) being searched for.</param>
		/// <returns>An instance of the requested "object"(actually it returns a UITypeEditor instance).</returns>
		public override object GetEditor(Type editorBaseType)
		{
			// The original editor of a read-only property is kept inside the wrapper, so painting
			// still works. The edit style becomes None, so no drop-down or dialog button is
			// offered.
			if(this.IsReadOnly)
			{
				return new ReadOnlyUITypeEditor(base.GetEditor(editorBaseType));
			}
			return base.GetEditor(editorBaseType);
		}

		/// <summary>
		/// Gets the name of the member.
		/// </summary>
		public override string Name
		{
			get
			{
				return this.dynamicAttributes.Name;
			}
		}

		/// <summary>
		/// Gets the type of the property.
		/// </summary>
		public override Type PropertyType
		{
			get
			{
				return this.reflectDescriptor.PropertyType;
			}
		}
		#endregion

		#region SpecialMethodCalledByPropertyHolder
		/// <summary>
		/// Sets a value that indicates whether the property is browsable in a property grid.
		/// </summary>
		/// <param name="isBrowsable">A value that indicates whether the property is browsable in a property grid.</param>
		public void SetBrowsable(bool isBrowsable)
		{
			this.dynamicAttributes.IsBrowsable = isBrowsable;
		}

		/// <summary>
		/// Sets a value(prefix string) that indicates the priorities of the categories in a property grid.
		/// </summary>
		/// <param name="categoryPrefix">A string that indicates the priorities of the categories in a property grid.</param>
		internal void SetCategoryPrefix(string categoryPrefix)
		{
			this.dynamicAttributes.CategoryPrefix = categoryPrefix;
		}

		/// <summary>
		/// Sets a value that is the default value of the property.
		/// </summary>
		/// <param name="value">The default value of the property.</param>
		public void SetDefaultValue(object value)
		{
			// A null default still counts as a default. A null default makes CanResetValue true
			// for any non-null current value.
			this.defaultValueExist = true;
			this.dynamicAttributes.DefaultValue = value;
		}

		/// <summary>
		/// Invalidate the default value.
		/// </summary>
		public void ClearDefaultValue()
		{
			this.defaultValueExist = false;
		}

		/// <summary>
		/// Sets a value that indicates that the property is read-only.
		/// </summary>
		/// <param name="isReadOnly"><c>true</c> if the property is read-only; otherwise, <c>false</c>.</param>
		public void SetReadOnly(bool isReadOnly)
		{
			// Updates the flag read by IsReadOnly and GetEditor, then the attribute array, so that
			// Attributes matches.
			this.dynamicAttributes.IsReadOnly = isReadOnly;
			this.forceChangingReadOnlyAttribute(this.dynamicAttributes.IsReadOnly);
		}

		/// <summary>
		/// Sets the value of the component with no validation against attributes.
		/// </summary>
		/// <param name="component">The component with the property value that is to be set.</param>
		/// <param name="value">The new value.</param>
		public void SetValueDirect(object component, object value)
		{
			// Bypasses the confirm hook and both change notifications, so nothing is told of this
			// write.
			this.reflectDescriptor.SetValue(component, value);
		}
		#endregion

		#region Local helper classes.
		/// <summary>
		/// Provides a type editor to change the style of an associated editing style to None.
		/// </summary>
		private class ReadOnlyUITypeEditor : UITypeEditor
		{
			/// <summary>
			/// The object that originally has ReadOnlyAttribute.
			/// </summary>
			private UITypeEditor originalUITypeEditor = null;

			public ReadOnlyUITypeEditor(object originalUITypeEditor)
			{
				// Null when the base returned no editor or a non-UITypeEditor object. Every
				// override below then falls back to UITypeEditor's own behavior.
				this.originalUITypeEditor = originalUITypeEditor as UITypeEditor;
			}

			#region Overriten methods
			/// <summary>
			/// Edits the specified object's value using the editor style indicated by the UITypeEditorEditStyle.
			/// </summary>
			/// <param name="context">An <c>ITypeDescriptorContext</c> that can be used to gain additional context information.</param>
			/// <param name="provider">An <c>IServiceProvider</c> that this editor can use to obtain services.</param>
			/// <param name="value">The object to edit.</param>
			/// <returns>The new value of the object. If the value of the object has not changed, this should return the same object it was passed.</returns>
			public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
			{
				if (this.originalUITypeEditor != null)
				{
					return this.originalUITypeEditor.EditValue(context, provider, value);
				}
				else
				{
					return base.EditValue(context, provider, value);
				}
			}

			/// <summary>
			/// Gets the editing style of the EditValue method.
			/// </summary>
			/// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
			/// <returns>A UITypeEditorEditStyle value that indicates the style of editor used by the EditValue method.</returns>
			public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
			{
				// Always None, whatever the wrapped editor reports, so the value cannot be opened
				// for editing from the grid.
				return UITypeEditorEditStyle.None;
			}

			/// <summary>
			/// Gets a value indicating whether the drop-down editor can be resized by the user.
			/// </summary>
			public override bool IsDropDownResizable
			{
				get
				{
					if (this.originalUITypeEditor != null)
					{
						return this.originalUITypeEditor.IsDropDownResizable;
					}
					else
					{
						return base.IsDropDownResizable;
					}
				}
			}

			/// <summary>
			/// Gets a value indicating whether the editor supports the painting of a representation of an object's value.
			/// </summary>
			/// <param name="context">An <c>ITypeDescriptorContext</c> that can be used to gain additional context information.</param>
			/// <returns>true if PaintValue is implemented; otherwise, false.</returns>
			public override bool GetPaintValueSupported(ITypeDescriptorContext context)
			{
				if (this.originalUITypeEditor != null)
				{
					return this.originalUITypeEditor.GetPaintValueSupported(context);
				}
				else
				{
					return base.GetPaintValueSupported(context);
				}
			}

			/// <summary>
			/// Paints a representation of the value of an object using the specified System.Drawing.Graphics and System.Drawing.Rectangle.
			/// </summary>
			/// <param name="e">A PaintValueEventArgs, which indicates what to paint and where to paint it.</param>
			public override void PaintValue(PaintValueEventArgs e)
			{
				if (this.originalUITypeEditor != null)
				{
					this.originalUITypeEditor.PaintValue(e);
				}
				else
				{
					base.PaintValue(e);
				}
			}
			#endregion
		}
		#endregion
	}
}
