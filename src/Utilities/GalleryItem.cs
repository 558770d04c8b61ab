/*
 * One item of an ItemGallery: a handle (the item's number) and a name.
 */
using System;

namespace Utilities
{
    public abstract class GalleryItem
    {
        public abstract IntPtr Handle { get; }

        public abstract string GetName();
    }

    /// <summary>
    /// A gallery item made of a number and a name.
    /// </summary>
    public class AtomKey : GalleryItem
    {
        private readonly IntPtr handle;
        private readonly string name;

        public AtomKey(IntPtr handle, string name)
        {
            this.handle = handle;
            this.name = name;
        }

        public override IntPtr Handle => handle;

        public override string GetName() => name;
    }
}
