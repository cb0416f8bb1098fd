using System;
using System.Text;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using CaltaTor.MicomTool.Library;

namespace CaltaTor.MicomTool.ComponentModel
{
	/// <summary>
	/// Provides a unified way of converting types of values to other types, as well as for accessing standard values and subproperties.
	/// </summary>
	/// <remarks>This class adds a condition check in GetProperties() method:
	/// it checks whether the current's SelectedObject is multi-selected one and parent PropertyGrid is selected, in this case,
	/// then returns result properties colection value immediately. (In this case, too heavy TypeDescriptor.GetCustomAttributes()
	/// executing takes a long time.)</remarks>
	public class DynamicPropertyTypeConverter : ExpandableObjectConverter
	{
		/// <summary>
		/// Indicates the key name of description.
		/// </summary>
		public const string POSTFIX_DESCRIPTION = ".Description";

		/// <summary>
		/// Indicates the key name of category.
		/// </summary>
		public const string POSTFIX_CATEGORY = ".Category";

		/// <summary>
		/// Indicates the delimiter of category for sorting.
		/// </summary>
		public const char CATEGORY_DELIMITER = '\u200B';

		/// <summary>
		/// Returns a collection of properties for the type of 'value' using the specified context and attributes.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that specifies the context of a component.</param>
		/// <param name="value">An <see cref="object"/> that specifies the type of an array for which to get properties.</param>
		/// <param name="attributes">An array of type <see cref="Attribute"/> that will be used as a filter.</param>
		/// <returns>A <see cref="PropertyDescriptorCollection"/> with the browsable properties that are exposed for this data type.
		/// If no properties are found, returns an empty collection.</returns>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, 
			Attribute[] attributes)
		{
			PropertyDescriptorCollection descriptors;
			// A holder reuses its cached descriptors, so run-time flags survive. Any other object
			// gets a fresh list on each call.
			if (value is DynamicPropertyHolder)
			{
				descriptors = (value as DynamicPropertyHolder).Descriptors;
			}
			else
			{
				descriptors = DynamicPropertyTypeConverter.GetAllProperties(value);
			}
			PropertyDescriptorCollection descriptorsResult = new PropertyDescriptorCollection(null);

			// Every entry must be a DynamicPropertyDescriptor, which GetAllProperties guarantees.
			// Hidden entries are dropped on each call, so SetBrowsableProperty takes effect on the
			// next refresh.
			foreach (DynamicPropertyDescriptor item in descriptors)
			{
				if (item.IsBrowsable)
				{
					descriptorsResult.Add(item);
				}
			}

			// check the current's SelectedObject is multi-selected one and PropertyGrid of the parent is selected, 
			// if it is true then returns result properties colection value.
			// (In this case, too heavy TypeDescriptor.GetCustomAttributes() executing takes a long time.)
			if (PropertyGridUtility.IsMultiSelectRootGridEntry(context) == true)
			{
				return descriptorsResult;
			}

			return descriptorsResult.Sort(((IDictionary)descriptorsResult).Keys as string[]);
		}

		/// <summary>
		/// Gets all properties with categories which declared GlobalizedPropertyDescription attribute to the property.
		/// </summary>
		/// <param name="value">The object to get PropertyDescriptor colection.</param>
		/// <returns>Returns all properties object(it's sorted by PropertyOrderAttribute).</returns>
		internal static PropertyDescriptorCollection GetAllProperties(object value)
		{
			PropertyDescriptorCollection descriptors = TypeDescriptor.GetProperties(value);
			PropertyDescriptorCollection newDescriptors = new PropertyDescriptorCollection(null);
			ArrayList descriptorsAttributes = new ArrayList();

			foreach (PropertyDescriptor descriptor in descriptors)
			{
				// InvisibleProperty(true) removes a property for good. No descriptor is made, so
				// no holder lookup can find it or make it browsable.
				InvisiblePropertyAttribute ipa = descriptor.Attributes[typeof(InvisiblePropertyAttribute)] as InvisiblePropertyAttribute;

				if (ipa != null && ipa.IsInvisible)
				{
					continue;
				}

				DynamicPropertyAttributes attributes = getPropertyAttributes(descriptor);

				descriptorsAttributes.Add(attributes);
				newDescriptors.Add(new DynamicPropertyDescriptor(descriptor, attributes));
			}

			// The order follows DynamicPropertyAttributes' own comparison. Only the resulting list
			// of names is used.
			descriptorsAttributes.Sort();

			ArrayList nameArrayList = new ArrayList();

			foreach (DynamicPropertyAttributes item in descriptorsAttributes)
			{
				nameArrayList.Add(item.Name);
			}

			// Sort categories by applying cetegory formatting.
			sortCategories(newDescriptors);

			return newDescriptors.Sort(nameArrayList.ToArray(typeof(string)) as string[]);
		}

		/// <summary>
		/// Gets the attributes of the property described by the specified descriptor.
		/// </summary>
		/// <param name="descriptor">The target descriptor.</param>
		/// <returns>A DynamicPropertyAttribute instance which holds the attributes.</returns>
		private static DynamicPropertyAttributes getPropertyAttributes(PropertyDescriptor descriptor)
		{
			string resourceName = null;
			string keyName = null;
			string descriptionKeyName = null;
			string categoryKeyName = null;

			// Refers to a resource string object.
			DynamicPropertyAttributes attributes = new DynamicPropertyAttributes(descriptor.Name);

			GlobalizedPropertyAttribute gpa = descriptor.Attributes[typeof(GlobalizedPropertyAttribute)] as GlobalizedPropertyAttribute;
			if (gpa != null)
			{
				resourceName = gpa.ResourceName;
				keyName = gpa.Name;
				descriptionKeyName = gpa.Description;
				categoryKeyName = gpa.Category;
			}

			PropertyOrderAttribute poa = descriptor.Attributes[typeof(PropertyOrderAttribute)] as PropertyOrderAttribute;
			if (poa != null)
			{
				attributes.Order = poa.Order;
			}

			// The DefaultValue attribute can be set at the design time.
			DefaultValueAttribute dva = descriptor.Attributes[typeof(DefaultValueAttribute)] as DefaultValueAttribute;
			if (dva != null)
			{
				attributes.DefaultValue = dva.Value;
			}

			// Null or empty keys fall back to names taken from the property. For display name
			// Speed in category Comm on type A.B.Holder, the resource is "A.B.Holder" and the keys
			// are "Speed", "Speed.Description" and "Comm.Category".
			if (string.IsNullOrEmpty(resourceName))
			{
				resourceName = descriptor.ComponentType.Namespace + "." + descriptor.ComponentType.Name;
			}

			if (string.IsNullOrEmpty(keyName))
			{
				keyName = descriptor.DisplayName;
			}

			if (string.IsNullOrEmpty(descriptionKeyName))
			{
				descriptionKeyName = descriptor.DisplayName + POSTFIX_DESCRIPTION;
			}

			if (string.IsNullOrEmpty(categoryKeyName))
			{
				categoryKeyName = descriptor.Category + POSTFIX_CATEGORY;
			}

			attributes.SetResourceName(descriptor.ComponentType.Assembly, resourceName);
			attributes.SetResourceKeyName(categoryKeyName, keyName, descriptionKeyName);
			// The untranslated texts are kept, and sortCategories groups by OriginalCategory, not
			// by the translated category.
			attributes.OriginalDisplayName = descriptor.DisplayName;
			attributes.OriginalCategory = descriptor.Category;
			attributes.OriginalDescription = descriptor.Description;
			attributes.IsBrowsable = descriptor.IsBrowsable;
			attributes.IsReadOnly = descriptor.IsReadOnly;

			return attributes;
		}

		/// <summary>
		/// Sorts all properties by category and applies string to the category for sorting.
		/// </summary>
		/// <param name="descriptors">The properties PropertyDescriptorCollection object to be sorted.</param>
		private static void sortCategories(PropertyDescriptorCollection descriptors)
		{
			ArrayList categoryOrderList = new ArrayList();
			Hashtable categoryHashTable = new Hashtable();

			foreach (DynamicPropertyDescriptor item in descriptors)
			{
				CategoryOrderAttribute coa = item.Attributes[typeof(CategoryOrderAttribute)] as CategoryOrderAttribute;
				// Only the first property of a category that carries CategoryOrderAttribute sets
				// that category's order. Later ones in the same category are ignored.
				if (coa != null && !categoryHashTable.ContainsKey(item.DynamicPropertyAttributes.OriginalCategory))
				{
					categoryHashTable.Add(item.DynamicPropertyAttributes.OriginalCategory, string.Empty);

					DynamicPropertyAttributes attributes = new DynamicPropertyAttributes(item.DynamicPropertyAttributes.OriginalCategory);
					attributes.DisplayName = item.DynamicPropertyAttributes.OriginalCategory;
					attributes.Order = coa.Order;
					categoryOrderList.Add(attributes);
				}
			}

			// When no property has CategoryOrderAttribute, no prefix is set at all.
			if (categoryOrderList.Count == 0)
			{
				return;
			}

			foreach (DynamicPropertyDescriptor item in descriptors)
			{
				if (!categoryHashTable.ContainsKey(item.DynamicPropertyAttributes.OriginalCategory))
				{
					categoryHashTable.Add(item.DynamicPropertyAttributes.OriginalCategory, string.Empty);

					DynamicPropertyAttributes attributes = new DynamicPropertyAttributes(item.DynamicPropertyAttributes.OriginalCategory);
					attributes.DisplayName = item.DynamicPropertyAttributes.OriginalCategory;
					// int.MaxValue puts categories without an order after every ordered one.
					attributes.Order = int.MaxValue;
					categoryOrderList.Add(attributes);
				}
			}

			// Categories without an explicit order are placed after the ordered ones.
			categoryOrderList.Sort();

			for (int n = 0; n < categoryOrderList.Count; ++n)
			{
				DynamicPropertyAttributes attributes = (DynamicPropertyAttributes)categoryOrderList[n];
				// The prefix length is count - position - 1. With three categories, the first gets
				// two CATEGORY_DELIMITER characters, the second one, and the last none.
				StringBuilder categoryPrefix = new StringBuilder(new string(CATEGORY_DELIMITER, categoryOrderList.Count - n - 1));

				categoryHashTable[attributes.DisplayName] = categoryPrefix.ToString();
			}

			foreach (DynamicPropertyDescriptor item in descriptors)
			{
				// Every descriptor's original category is in the table by now, so this lookup
				// always finds an entry.
				item.SetCategoryPrefix(categoryHashTable[item.DynamicPropertyAttributes.OriginalCategory].ToString());
			}
		}
	}
}
