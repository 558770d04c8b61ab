/*
 * The lookup half of ItemGallery: finds an item by its handle.
 */
using System;
using System.Linq;

namespace Utilities
{
    public sealed partial class ItemGallery
    {
        /// <summary>
        /// Returns the first item whose handle is the given one, or null when none has it.
        /// </summary>
        public GalleryItem GetItemByHandle(IntPtr handle)
        {
            return this.Items?.FirstOrDefault(item => item.Handle == handle);
        }
    }
}
