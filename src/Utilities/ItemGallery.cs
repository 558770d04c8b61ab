/*
 * Holds one gallery's items as a flat array split into named groups, with thumbnails in an
 * ImageList. Every SetGroups overload funnels into the enumerable overload, which joins each
 * group's items and records where each group starts, so group i begins at GetItemOffsets()[i] in
 * both Items and ItemNames. FindGroupIndex maps an item index back to its group, and
 * EnumerateGroups walks the names against the offsets. Thumbnails are filled from the raw bytes
 * when first read, so SetRawData must be called before Thumbnails is read for any images to
 * appear.
 */
using Annotations;
using App.Controls2;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Utilities
{
    public sealed partial class ItemGallery
    {
        public string[] Captions
        {
            get
            {
                return this.captions;
            }
            set
            {
                this.captions = value;
            }
        }

        public GalleryItem[] Items
        {
            get { return this.galleryItems; }
            private set
            {
                this.galleryItems = value;
            }
        }

        public string[] ItemNames
        {
            get
            {
                return this.itemNames;
            }
            private set
            {
                this.itemNames = value;
            }
        }

		public int[] GetCachedOffsets()
		{
			return this.cachedOffsets;
		}

		private void SetCachedOffsets(int[] value)
		{
			this.cachedOffsets = value;
		}

        public string[] GroupNames
        {
            get
            {
                return this.groupNames;
            }
            private set
            {
                this.groupNames = value;
            }
        }

		public int[] GetItemOffsets()
		{
			return this.itemOffsets;
		}

		private void SetItemOffsets(int[] value)
		{
			this.itemOffsets = value;
		}

        public System.Windows.Forms.ImageList Thumbnails
        {
            get
            {
                // Loads only while the list is still empty and raw bytes are set. Every read
                // retries until images exist, and later reads reuse them.
                if(this.imageList.Images.Count <= 0 && this.GetRawData() != null)
                {
                    WinFormsExtensions.LoadImagesFromZip(this.imageList, this.GetRawData());
                }
                return this.imageList;
            }
        }

		public int GetItemCount()
		{
			// Zero when no items have been set.
			return this.Items?.Length ?? 0;
		}

		/// <summary>
		/// Each offset is the running item count where a group starts. Groups "A" with 3 items and
		/// "B" with 4 give Items of length 7, offsets [0, 3] and GroupNames ["A", "B"]. An empty
		/// group repeats the next group's offset. ItemNames is rebuilt in the same order, so its
		/// indices line up with Items.
		/// </summary>
		public void SetGroups(IEnumerable<(string, IEnumerable<GalleryItem>)> list)
		{
			var names = new List<string>();
			var offsets = new List<int>();
			var items = new List<GalleryItem>();
			foreach (var (groupName, groupItems) in list)
			{
				names.Add(groupName);
				offsets.Add(items.Count);
				items.AddRange(groupItems);
			}
			this.Items = items.ToArray();
			this.ItemNames = items.Select(n => n.GetName()).ToArray();
			this.GroupNames = names.ToArray();
			this.SetItemOffsets(offsets.ToArray());
		}

		public void SetGroups(IEnumerable<(string, GalleryItem[])> list)
		{
			this.SetGroups(list.Select(n => (n.Item1, (IEnumerable<GalleryItem>)n.Item2)));
		}

		/// <summary>
		/// The number/name overloads wrap each pair in an AtomKey, converting the number to an
		/// IntPtr handle, and then reuse the general overload.
		/// </summary>
		public void SetGroups(IEnumerable<(string, (int number, string name)[])> list)
		{
			this.SetGroups(list.Select(n => (n.Item1, n.Item2.Select(m => (GalleryItem)new AtomKey((IntPtr)m.number, m.name)))));
		}

		public void SetGroups(IEnumerable<(string, (uint number, string name)[])> list)
		{
			this.SetGroups(list.Select(n => (n.Item1, n.Item2.Select(m => (GalleryItem)new AtomKey((IntPtr)m.number, m.name)))));
		}

		public void SetGroups(IEnumerable<(string, (IntPtr number, string name)[])> list)
		{
			this.SetGroups(list.Select(n => (n.Item1, n.Item2.Select(m => (GalleryItem)new AtomKey(m.number, m.name)))));
		}

        /// <summary>
        /// Drops the grouping: afterwards FindGroupIndex returns -1 and EnumerateGroups throws.
        /// ItemNames keeps its previous value.
        /// </summary>
        public void ReplaceItems(GalleryItem[] items)
        {
            this.Items = items;
            this.GroupNames = null;
            this.SetItemOffsets(null);
        }

		/// <summary>
		/// Scans the offsets from the last group backwards and returns the first group whose start
		/// is at or below index. With offsets [0, 3, 7], index 5 skips 7 and returns 1, and index 7
		/// returns 2. Returns -1 when there are no offsets.
		/// </summary>
		public int FindGroupIndex(int index)
		{
			if(this.GetItemOffsets() != null)
			{
				for(int i = this.GetItemOffsets().Length - 1; i >= 0; i--)
				{
					if(this.GetItemOffsets()[i] <= index)
					{
						return i;
					}
				}
			}
			return -1;
		}

        public IntPtr GetItemHandle(int index)
        {
            return this.Items[index].Handle;
        }

		public string GetItemNameByHandle(IntPtr handle)
        {
            return this.GetItemByHandle(handle)?.GetName();
        }

        private GalleryItem GetItem(int index)
        {
            return this.Items[index];
        }

		/// <summary>
		/// Requires group names to be set. The first offset is the first group's start; for each
		/// name, end is the next group's offset, or the item count for the last group. The range from the
		/// running offset up to end is yielded as a lazy sequence over GetItem, so Items is read at
		/// enumeration time.
		/// </summary>
		public IEnumerable<(string, IEnumerable<GalleryItem>)> EnumerateGroups()
		{
			if(this.GroupNames == null)
			{
				throw new InvalidOperationException(Resources.StringTable.GetString299());
			}
			var offsets = ((IEnumerable<int>)this.GetItemOffsets()).GetEnumerator();
			var offset = offsets.MoveNext() ? offsets.Current : 0;
			foreach(var groupName in this.GroupNames)
			{
				var end = offsets.MoveNext() ? offsets.Current : this.GetItemCount();
				yield return (groupName, Enumerable.Range(offset, end - offset).Select(this.GetItem));
				offset = end;
			}
		}

        /// <summary>
        /// Uses 32-bit colour by default. SetImageSize and SetColorDepth change this list in place.
        /// </summary>
        private ImageList imageList = new ImageList()
        {
            ColorDepth = ColorDepth.Depth32Bit
        };

        public ItemGallery()
        {
        }

        private bool isReady;

		public bool GetIsReady()
		{
			return isReady;
		}

		public void SetIsReady(bool value)
		{
			isReady = value;
		}

		public Size GetImageSize()
		{
			return imageList.ImageSize;
		}

		public void SetImageSize(Size value)
		{
			imageList.ImageSize = value;
		}

		public ColorDepth GetColorDepth()
		{
			return imageList.ColorDepth;
		}

		public void SetColorDepth(ColorDepth value)
		{
			imageList.ColorDepth = value;
		}

		private byte[] rawData;

		public byte[] GetRawData()
		{
			return rawData;
		}

		public void SetRawData(byte[] value)
		{
			rawData = value;
		}

        private string[] captions;

        private GalleryItem[] galleryItems;

        private string[] itemNames;

        private int[] cachedOffsets;

        private string[] groupNames;

        private int[] itemOffsets;
    }
}
