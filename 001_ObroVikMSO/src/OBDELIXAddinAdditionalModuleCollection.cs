using System;
using System.Collections;
using System.ComponentModel;

namespace ObroVik.MSO
{

	/// <summary>
	/// This type supports the add-in infrastructure and is not intended to be 
	/// used directly from your code.
	/// </summary>

	[TypeConverterAttribute(typeof(OBDELIXAddinAdditionalModuleCollectionConverter))]
	[EditorAttribute(typeof(OBDELIXAddinAdditionalModuleCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
	[System.Runtime.InteropServices.ComVisible(false)]
	public class OBDELIXAddinAdditionalModuleCollection : System.Collections.CollectionBase, IDisposable
	{
		private bool disposed = false;
		private OBDELIXAddinModule owner = null;
		
		/// <summary>
		/// The public constructor.
		/// </summary>
		public OBDELIXAddinAdditionalModuleCollection(OBDELIXAddinModule owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// The destructor of the class.
		/// </summary>
		~OBDELIXAddinAdditionalModuleCollection()
		{
			// Runs only when Dispose was never called, because Dispose suppresses finalization;
			// disposing the items from the finalizer may touch objects already finalized.
			Dispose();
		}
		
		/// <summary>
		/// Disposes the resources associated with an instance of the class.
		/// </summary>
		public void Dispose()
		{
			// The flag makes a second Dispose a no-op apart from the repeated SuppressFinalize
			// call.
			if (!(disposed))
			{
				this.disposed = true;
				this.Clear();
			}
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Reference to the AddinModule object.
		/// </summary>
		public OBDELIXAddinModule Owner
		{
			get { return owner;  }
		}

		/// <summary>
		/// The public indexer.
		/// </summary>
		public OBDELIXAddinAdditionalModuleItem this[int index]
		{
			get { return (OBDELIXAddinAdditionalModuleItem)List[index]; }
		}

		/// <summary>
		/// Adds an instance of the OBDELIXAddinAdditionalModuleItem to the end of the collection.
		/// </summary>
		/// <param name="module">A reference to an object of the OBDELIXAddinAdditionalModuleItem type.</param>
		public OBDELIXAddinAdditionalModuleItem Add(OBDELIXAddinAdditionalModuleItem module)
		{
			// Adding an item already present returns it without a second entry, so the collection
			// never holds duplicates.
			if (List.Contains(module))
				return module;

			if (List.Add(module) >= 0)
				return module;

			return null;
		}
				
		/// <summary>
		/// Removes all the items from the collection.
		/// </summary>
		public void Clear()
		{
			// Each item's Dispose is expected to take it out of this list; the loop always reads
			// index 0 and ends only when the count reaches zero.
			while (List.Count > 0)
				this[0].Dispose();
		}

		/// <summary>
		/// Disposes the item at the specified index, which removes it from the collection.
		/// </summary>
		/// <param name="index">The index of the item to remove.</param>
		public void RemoveAt(int index)
		{
			// Removal by index goes through the item's own Dispose rather than the list directly.
			this[index].Dispose();
		}

		/// <summary>
		/// Returns the index of a particular item within the collection.
		/// </summary>
		/// <param name="module">A reference to an object of the OBDELIXAddinAdditionalModuleItem type.</param>
		public int IndexOf(OBDELIXAddinAdditionalModuleItem module)
		{
			return List.IndexOf(module);
		}

		/// <summary>
		/// Determines whether a particular item is in the collection.
		/// </summary>
		/// <param name="module">A reference to an object of the OBDELIXAddinAdditionalModuleItem type.</param>
		public bool Contains(Object module)
		{
			return List.Contains(module);
		}
				

		/// <summary>
		/// Removes a particular item from the collection.
		/// </summary>
		/// <param name="module">A reference to an object of the OBDELIXAddinAdditionalModuleItem type.</param>
		public void Remove(OBDELIXAddinAdditionalModuleItem module)
		{
			if (List.IndexOf(module) != -1) 
			{
				// The back reference is cleared before removal so the item no longer points at
				// this collection.
				module.SetCollection(null);
				List.Remove(module);
			}
		}
				
		/// <summary>
		/// This member overrides CollectionBase.OnInsertComplete.
		/// </summary>
		protected override void OnInsertComplete(int index, Object value)
		{
			base.OnInsertComplete (index, value);
			OBDELIXAddinAdditionalModuleItem module = value as OBDELIXAddinAdditionalModuleItem;
			
			if(module != null) 
			{
				// Every item inserted, by Add or by the base list, gets its collection back
				// reference here; values of any other type are stored without one.
				module.SetCollection(this);
			}
		}					
	}
}
