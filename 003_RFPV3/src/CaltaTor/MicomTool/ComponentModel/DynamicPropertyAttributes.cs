/*
 * Resolves one property's texts on every read: an explicit value first, then a string from the
 * resource chosen by SetResourceName under the keys from SetResourceKeyName, then the Original
 * texts. Resource managers are cached for all instances, and CompareTo orders by Order with
 * creation order breaking ties.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;

namespace CaltaTor.MicomTool.ComponentModel
{
	/// <summary>
	/// The run-time attributes of one property shown through DynamicPropertyDescriptor: its
	/// display name, category and description read from the resource named by SetResourceName
	/// (falling back to the original texts), its order, default value and browsable/read-only
	/// flags. Instances sort by Order, then by creation.
	/// </summary>
	public class DynamicPropertyAttributes : IComparable
	{
		/// <summary>
		/// Shared by all instances under a lock on the dictionary itself, keyed by assembly full
		/// name and resource base name joined with "|".
		/// </summary>
		private static readonly Dictionary<string, ResourceManager> resourceManagers = new Dictionary<string, ResourceManager>();
		private static int creationCounter;

		private readonly int sequence;
		private ResourceManager resourceManager;
		private string categoryKey;
		private string nameKey;
		private string descriptionKey;
		private string displayName;
		private int order;

		public DynamicPropertyAttributes(string name)
		{
			this.Name = name;
			this.CategoryPrefix = string.Empty;
			this.IsBrowsable = true;
			// Interlocked keeps sequence numbers unique when instances are made on several
			// threads.
			this.sequence = System.Threading.Interlocked.Increment(ref creationCounter);
		}

		public string Name { get; private set; }

		public string DisplayName
		{
			// The chain ends at Name, so the result is null only when Name is null.
			get { return this.displayName ?? this.GetResourceString(this.nameKey) ?? this.OriginalDisplayName ?? this.Name; }
			set { this.displayName = value; }
		}

		public string Category
		{
			// When both the resource and OriginalCategory give null, the category is the prefix
			// alone.
			get { return this.CategoryPrefix + (this.GetResourceString(this.categoryKey) ?? this.OriginalCategory); }
		}

		public string CategoryPrefix { private get; set; }

		public string Description
		{
			get { return this.GetResourceString(this.descriptionKey) ?? this.OriginalDescription; }
		}

		public object DefaultValue { get; set; }

		public bool IsBrowsable { get; set; }

		public bool IsReadOnly { get; set; }

		public int Order
		{
			set { this.order = value; }
		}

		public string OriginalDisplayName { get; set; }

		public string OriginalCategory { get; set; }

		public string OriginalDescription { get; set; }

		public void SetResourceName(Assembly assembly, string resourceBaseName)
		{
			string key = assembly.FullName + "|" + resourceBaseName;
			lock (resourceManagers)
			{
				if (!resourceManagers.TryGetValue(key, out this.resourceManager))
				{
					this.resourceManager = new ResourceManager(resourceBaseName, assembly);
					resourceManagers.Add(key, this.resourceManager);
				}
			}
		}

		public void SetResourceKeyName(string categoryKey, string nameKey, string descriptionKey)
		{
			this.categoryKey = categoryKey;
			this.nameKey = nameKey;
			this.descriptionKey = descriptionKey;
		}

		/// <summary>
		/// Example: orders 2 and 1 put the second first; with equal orders the earlier-created
		/// instance comes first. An obj that is not a DynamicPropertyAttributes makes the cast
		/// throw.
		/// </summary>
		public int CompareTo(object obj)
		{
			DynamicPropertyAttributes other = (DynamicPropertyAttributes)obj;
			int result = this.order.CompareTo(other.order);
			return result != 0 ? result : this.sequence.CompareTo(other.sequence);
		}

		/// <summary>A missing resource or key gives null, so the caller falls back.</summary>
		private string GetResourceString(string key)
		{
			if (this.resourceManager == null || string.IsNullOrEmpty(key))
			{
				return null;
			}
			try
			{
				// A key missing from a found resource gives null; a missing resource set throws,
				// and the catch below turns that into null.
				return this.resourceManager.GetString(key);
			}
			catch (MissingManifestResourceException)
			{
				return null;
			}
		}
	}
}
