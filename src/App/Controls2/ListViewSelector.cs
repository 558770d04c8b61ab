/*
 * Keeps a thumbnail list view and a group control in step. Choosing a group selects that group's
 * first item, while selecting an item, scrolling or using the mouse wheel sets the group control
 * to that item's group. Two flags, updatingControl and updatingListView, mark which side is being
 * changed so the resulting change events do not echo back. Subclasses provide the group control
 * through GetControlIndex and SetControlIndex. GetGallery and GetPanel here hide the base
 * versions, so base.GetGallery() is needed to reach the ItemGallery.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Annotations;
using App.Bindings;
using Utilities;

namespace App.Controls2
{
	public abstract class ListViewSelector : GallerySelector
	{
		public new ScrollNotifier GetPanel()
		{
			return this.listView;
		}

		private void SetListView(ScrollNotifier value)
		{
			this.listView = value;
		}

		public new ListViewChoiceEditor GetGallery()
		{
			return this.choiceEditor;
		}

		private void SetChoiceEditor(ListViewChoiceEditor value)
		{
			this.choiceEditor = value;
		}

		public Rectangle GetBounds()
		{
			return this.itemBounds;
		}

		private void SetBounds(Rectangle value)
		{
			this.itemBounds = value;
		}

		/// <summary>
		/// Returns early when no group is chosen, when the change came from this class setting the
		/// group, or when the gallery has no offsets. The group's offset is the index of its first
		/// item.
		/// </summary>
		protected void OnSelectionChanged(object sender, EventArgs e)
		{
			var groupIndex = this.GetControlIndex();
			if(groupIndex == -1 || this.updatingControl || base.GetGallery()?.GetItemOffsets() == null)
			{
				return;
			}
			this.updatingListView = true;
			var firstItem = base.GetGallery().GetItemOffsets()[groupIndex];
			ListViewExtensions.SelectItem(this.GetPanel(), firstItem);
			this.updatingListView = false;
		}

		public ListViewSelector(View view = View.LargeIcon)
		{
			this.SetPanel(new PagePanel(LayoutDirection.Vertical));
			this.SetListView(new ScrollNotifier
			{
				View = view,
				AllowColumnReorder = true,
				FullRowSelect = true,
				MultiSelect = false
			});
			this.GetPanel().AddScrollHandler(this.OnScroll);
			this.GetPanel().MouseWheel += this.OnMouseWheel;
			this.GetPanel().ItemSelectionChanged += this.OnListItemSelectionChanged;
			this.SetChoiceEditor(new ListViewChoiceEditor(null, this.GetPanel()));
			// Created with GetSelectedItem and the list view. SelectPrevious restarts it on every
			// scroll or wheel event.
			this.scrollTimer = new OneShotTimer(200L, this.GetSelectedItem, this.GetPanel());
		}

		/// <summary>
		/// Each item gets its name as text and its handle's string as image key. The rectangle of
		/// item 0, when there is one, is stored for later hit tests.
		/// </summary>
		public override void AttachGallery(ItemGallery value)
		{
			base.AttachGallery(value);
			this.GetGallery().Choices = value.ItemNames;
			var list = value.Thumbnails;
			this.GetPanel().LargeImageList = list;
			this.GetPanel().SmallImageList = list;
			foreach(var item in value.Items)
			{
				this.GetPanel().Items.Add(item.GetName(), item.Handle.ToString());
			}
			if(this.GetPanel().Items.Count > 0)
			{
				this.SetBounds(this.GetPanel().GetItemRect(0));
			}
		}

		/// <summary>
		/// Finds the item at the centre of the stored item-sized rectangle, or at its bottom centre
		/// if the centre hits nothing. It then sets the group control to that item's group.
		/// </summary>
		public new void GetSelectedItem()
		{
			var rectangle = this.GetBounds();
			var item = this.GetPanel().HitTest(RectangleExtensions.CenterPoint(rectangle)).Item;
			if(item == null)
			{
				item = this.GetPanel().HitTest(RectangleExtensions.BottomCenter(rectangle)).Item;
			}
			if(item != null && base.GetGallery() != null)
			{
				this.updatingControl = true;
				this.SetControlIndex(base.GetGallery().FindGroupIndex(item.Index));
				this.updatingControl = false;
			}
		}

		public new void SelectPrevious()
		{
			this.scrollTimer?.Restart();
		}

		private void OnScroll(object sender, ScrollEventArgs e)
		{
			this.SelectPrevious();
		}

		private void OnMouseWheel(object sender, MouseEventArgs e)
		{
			this.SelectPrevious();
		}

		/// <summary>
		/// Ignored while OnSelectionChanged is selecting an item, so choosing a group does not
		/// re-set the group from the focused item.
		/// </summary>
		private void OnListItemSelectionChanged(object sender, EventArgs e)
		{
			if(this.updatingListView)
			{
				return;
			}
			var focusedItem = this.GetPanel().FocusedItem;
			if(focusedItem != null && base.GetGallery() != null)
			{
				var index = focusedItem.Index;
				this.updatingControl = true;
				this.SetControlIndex(base.GetGallery().FindGroupIndex(index));
				this.updatingControl = false;
			}
		}

		private ScrollNotifier listView;

		private bool updatingListView;

		private Rectangle itemBounds;

		private bool updatingControl;

		private readonly OneShotTimer scrollTimer;

		private ListViewChoiceEditor choiceEditor;

		public override int GetSelectedIndex()
		{
			var selectedIndices = this.GetPanel().SelectedIndices;
			if(selectedIndices.Count <= 0)
			{
				return -1;
			}
			return selectedIndices[0];
		}

		public override void SetSelectedIndex(int index)
		{
			ListViewExtensions.SelectItem(this.GetPanel(), index);
		}

		public abstract int GetControlIndex();

		public abstract void SetControlIndex(int value);
	}
}
