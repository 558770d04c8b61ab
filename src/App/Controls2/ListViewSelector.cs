/*
 * Keeps a thumbnail list view and a group control in step. Choosing a group selects that group's
 * first item, while selecting an item, scrolling or using the mouse wheel sets the group control
 * to that item's group. Two flags, updatingControl and updatingListView, mark which side is being
 * changed so the resulting change events do not echo back. Subclasses provide the group control
 * through GetControlIndex and SetControlIndex. GetListView gives the thumbnail list view and
 * GetChoiceEditor its choice editor; base.GetGallery() is the ItemGallery.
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
		public ScrollNotifier GetListView()
		{
			return this.listView;
		}

		private void SetListView(ScrollNotifier value)
		{
			this.listView = value;
		}

		public ListViewChoiceEditor GetChoiceEditor()
		{
			return this.choiceEditor;
		}

		private void SetChoiceEditor(ListViewChoiceEditor value)
		{
			this.choiceEditor = value;
		}

		public Rectangle GetItemBounds()
		{
			return this.itemBounds;
		}

		private void SetItemBounds(Rectangle value)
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
			ListViewExtensions.SelectItem(this.GetListView(), firstItem);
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
			this.GetListView().AddScrollHandler(this.OnScroll);
			this.GetListView().MouseWheel += this.OnMouseWheel;
			this.GetListView().ItemSelectionChanged += this.OnListItemSelectionChanged;
			this.SetChoiceEditor(new ListViewChoiceEditor(null, this.GetListView()));
			// Created with SelectVisibleGroup and the list view. RestartScrollTimer restarts it on every
			// scroll or wheel event.
			this.scrollTimer = new OneShotTimer(200L, this.SelectVisibleGroup, this.GetListView());
		}

		/// <summary>
		/// Each item gets its name as text and its handle's string as image key. The rectangle of
		/// item 0, when there is one, is stored for later hit tests.
		/// </summary>
		public override void AttachGallery(ItemGallery value)
		{
			base.AttachGallery(value);
			this.GetChoiceEditor().Choices = value.ItemNames;
			var list = value.Thumbnails;
			this.GetListView().LargeImageList = list;
			this.GetListView().SmallImageList = list;
			foreach(var item in value.Items)
			{
				this.GetListView().Items.Add(item.GetName(), item.Handle.ToString());
			}
			if(this.GetListView().Items.Count > 0)
			{
				this.SetItemBounds(this.GetListView().GetItemRect(0));
			}
		}

		/// <summary>
		/// Finds the item at the centre of the stored item-sized rectangle, or at its bottom centre
		/// if the centre hits nothing. It then sets the group control to that item's group.
		/// </summary>
		public void SelectVisibleGroup()
		{
			var rectangle = this.GetItemBounds();
			var item = this.GetListView().HitTest(RectangleExtensions.CenterPoint(rectangle)).Item;
			if(item == null)
			{
				item = this.GetListView().HitTest(RectangleExtensions.BottomCenter(rectangle)).Item;
			}
			if(item != null && base.GetGallery() != null)
			{
				this.updatingControl = true;
				this.SetControlIndex(base.GetGallery().FindGroupIndex(item.Index));
				this.updatingControl = false;
			}
		}

		public void RestartScrollTimer()
		{
			this.scrollTimer?.Restart();
		}

		private void OnScroll(object sender, ScrollEventArgs e)
		{
			this.RestartScrollTimer();
		}

		private void OnMouseWheel(object sender, MouseEventArgs e)
		{
			this.RestartScrollTimer();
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
			var focusedItem = this.GetListView().FocusedItem;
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
			var selectedIndices = this.GetListView().SelectedIndices;
			if(selectedIndices.Count <= 0)
			{
				return -1;
			}
			return selectedIndices[0];
		}

		public override void SetSelectedIndex(int index)
		{
			ListViewExtensions.SelectItem(this.GetListView(), index);
		}

		public abstract int GetControlIndex();

		public abstract void SetControlIndex(int value);
	}
}
