/*
 * Base for selectors that expose a selected item index over an attached ItemGallery, with
 * wrap-around stepping and a Panel that subclasses fill with their controls. Subclasses supply how
 * the index is read and set.
 */
using System.Windows.Forms;

namespace Utilities
{
    public abstract class GallerySelector
    {
        public abstract int GetSelectedIndex();

        public abstract void SetSelectedIndex(int index);

        /// <summary>
        /// Null when nothing is selected or no gallery is attached.
        /// </summary>
        public GalleryItem GetSelectedItem()
        {
            var index = this.GetSelectedIndex();
            return index == -1 || this.GetGallery() == null ? null : this.GetGallery().Items?[index];
        }

        public void SelectPrevious()
        {
            // Wraps to the last item when stepping back from the first. With no selection (-1), it
            // also lands on the last item.
            var index = this.GetSelectedIndex() - 1;
            if(index < 0)
            {
                index = this.GetGallery().GetItemCount() - 1;
            }
            this.SetSelectedIndex(index);
        }

        public void SelectNext()
        {
            // With 5 items, index 4 steps to 5, which equals the count and wraps to 0. With no
            // selection, it steps to 0.
            var index = this.GetSelectedIndex() + 1;
            if(index == this.GetGallery().GetItemCount())
            {
                index = 0;
            }
            this.SetSelectedIndex(index);
        }

        public Panel GetPanel()
        {
            return this.panel;
        }

        protected void SetPanel(Panel value)
        {
            this.panel = value;
        }

        public ItemGallery GetGallery()
        {
            return this.gallery;
        }

        protected void SetGallery(ItemGallery value)
        {
            this.gallery = value;
        }

		private Panel panel;

        public virtual void AttachGallery(ItemGallery items)
        {
            this.SetGallery(items);
        }

        private ItemGallery gallery;
    }
}
