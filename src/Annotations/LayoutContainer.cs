/*
 * Defines the base for layout containers: an ordered list of LayoutItem entries (controls, nested
 * containers or spacers) bound to one host control, plus the measure-then-arrange cycle that
 * subclasses complete. Adding or inserting runs AttachChild, which puts a control into the host's
 * Controls or hands the host to a nested container, and setting Host later does the same for items
 * already listed. ApplyLayout calls Measure, may raise the host's MinimumSize according to
 * Stretch, and then calls Arrange. SetBounds lets a caller give a container its place and re-run
 * that cycle, and the lookups search direct items first and can descend into nested containers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using App.Controls2;
using Resources;
using Utilities;

namespace Annotations {

    public abstract class LayoutContainer : IEnumerable {
        private Padding _Padding;
        /// <summary>
        /// Top-left corner from which subclasses place items; set by SetBounds and (0,0) until
        /// then.
        /// </summary>
        private Point _Origin;
        /// <summary>
        /// Area the container lays out into; written by AutoSizeLayoutEngine, SetBounds and
        /// ApplyLayout.
        /// </summary>
        private Size _CurrentSize;
        private Size _MinimumSize;
        private string _Name;
        private Control _Host;
        /// <summary>
        /// Set by AddContainer, which logs when it is already set; the Insert methods neither check
        /// nor set it.
        /// </summary>
        private bool _IsAttached;
        /// <summary>
        /// Selects the axes on which ApplyLayout copies the measured size into Host.MinimumSize.
        /// </summary>
        private LayoutDirection _Stretch;
        private readonly List<LayoutItem> _Items = new List<LayoutItem>();

        public abstract void Arrange(Size size);

        public abstract Size Measure();

        public List<LayoutItem> Items {
            get { return _Items; }
        }

        public Padding Padding {
            get { return _Padding; }
            set { _Padding = value; }
        }

        public Point Origin {
            get { return _Origin; }
            set { _Origin = value; }
        }

        public Size CurrentSize {
            get { return _CurrentSize; }
            set { _CurrentSize = value; }
        }

        public Size MinimumSize {
            get { return _MinimumSize; }
            set { _MinimumSize = value; }
        }

        public string Name {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// The host can be set only once: assigning a different control afterwards, null included,
        /// throws, while assigning the same one again re-propagates it. Nested containers receive
        /// the host through this same setter, so the rule holds down the tree, and each item's
        /// control is reparented to the host.
        /// </summary>
        public Control Host {
            get { return _Host; }
            set {
                if (_Host != null && _Host != value)
                {
                    throw new InvalidOperationException(StringTable.GetString33());
                }
                _Host = value;
                if (Items.Count <= 0)
                {
                    return;
                }
                foreach (LayoutItem item in Items)
                {
                    ContainerItem containerItem = item as ContainerItem;
                    if (containerItem != null)
                    {
                        containerItem.Container.Host = _Host;
                    }
                    else
                    {
                        ControlItem controlItem = item as ControlItem;
                        if (controlItem != null)
                        {
                            controlItem.Control.Parent = _Host;
                        }
                    }
                }
            }
        }

        public int Width {
            get { return CurrentSize.Width; }
            set { CurrentSize = new Size(value, CurrentSize.Height); }
        }

        public int Height {
            get { return CurrentSize.Height; }
            set { CurrentSize = new Size(CurrentSize.Width, value); }
        }

        public bool IsAttached {
            get { return _IsAttached; }
            set { _IsAttached = value; }
        }

        public LayoutDirection Stretch {
            get { return _Stretch; }
            set { _Stretch = value; }
        }
        
        protected LayoutContainer() { }

        /// <summary>
        /// A nested container without a host inherits this one, while one that already has a host
        /// is left as is. A control joins Host.Controls unless Host.Contains already reports it,
        /// which also counts controls deeper in the host's tree. With no host yet, nothing happens
        /// until Host is set.
        /// </summary>
        protected virtual void AttachChild(LayoutItem item) {
            ContainerItem containerItem = item as ContainerItem;
            if (containerItem != null)
            {
                LayoutContainer container = containerItem.Container;
                if (container.Host == null)
                {
                    container.Host = Host;
                    return;
                }
            }
            else if (item is ControlItem controlItem)
            {
                Control host = Host;
                if (host != null)
                {
                    Control control = controlItem.Control;
                    if (!host.Contains(control))
                    {
                        host.Controls.Add(control);
                    }
                }
            }
        }

        public IEnumerator GetEnumerator() {
            return Items.GetEnumerator();
        }

        /// <summary>
        /// A duplicate is logged but still added, so the same item can appear twice in Items.
        /// </summary>
        public LayoutItem AddItem(LayoutItem item) {
            ConsoleLog.PrintIf(Items.Contains(item), StringTable.GetString34());
            Items.Add(item);
            AttachChild(item);
            return item;
        }
        
        /// <summary>
        /// Overload resolution prefers a candidate that needs no defaults: AddControl(c) gives
        /// proportion 1 with Expand, AddControl(c, 2) gives Expand, and Default alignment is used
        /// only when an alignment is passed; the AddContainer overloads behave the same way.
        /// </summary>
        public LayoutItem AddControl(Control control, int proportion = 0, LabelAlignment alignment = LabelAlignment.Default) {
            return AddItem(new ControlItem(control, proportion, alignment));
        }
        
        public LayoutItem AddContainer(LayoutContainer container, int proportion = 0, LabelAlignment alignment = LabelAlignment.Default) {
            ConsoleLog.PrintIf(container.IsAttached, string.Format(StringTable.GetString35(), container));
            container.IsAttached = true;
            return AddItem(new ContainerItem(container, proportion, alignment));
        }
        
        public LayoutItem AddSpacer(int width, int height, int proportion = 0, LabelAlignment alignment = LabelAlignment.Default) {
            return AddItem(new SpacerControl(width, height, proportion, alignment));
        }

        public void AcceptVisitor(LayoutVisitor visitor) {
            visitor.Visit(this);
        }

        public LayoutItem AddControl(Control control, int proportion = 0) {
            return AddControl(control, proportion, LabelAlignment.Expand);
        }

        public LayoutItem AddContainer(LayoutContainer container, int proportion = 0) {
            return AddContainer(container, proportion, LabelAlignment.Expand);
        }

        public LayoutItem AddControl(Control control) {
            return AddControl(control, 1, LabelAlignment.Expand);
        }

        public LayoutItem AddContainer(LayoutContainer container) {
            return AddContainer(container, 1, LabelAlignment.Expand);
        }

        /// <summary>
        /// Adds a zero-size spacer that carries only a proportion.
        /// </summary>
        public LayoutItem AddFillSpacer(int proportion = 1) {
            return AddSpacer(0, 0, proportion, LabelAlignment.Default);
        }

        public void AddRange(params LayoutItem[] children) {
            foreach (LayoutItem child in children)
            {
                AddItem(child);
            }
        }

        public void AddRange(IEnumerable<LayoutItem> children) {
            foreach (LayoutItem child in children)
            {
                AddItem(child);
            }
        }

        /// <summary>
        /// Inserts like List.Insert, throwing for an index outside 0 to Count, and attaches
        /// afterwards.
        /// </summary>
        public virtual LayoutItem InsertItem(int index, LayoutItem item) {
            Items.Insert(index, item);
            AttachChild(item);
            return item;
        }
        
        public virtual LayoutItem InsertControl(int index, Control control, int proportion = 0, LabelAlignment alignment = LabelAlignment.Default) {
            return InsertItem(index, new ControlItem(control, proportion, alignment));
        }
        
        public virtual LayoutItem InsertContainer(int index, LayoutContainer container, int proportion = 0, LabelAlignment alignment = LabelAlignment.Default) {
            return InsertItem(index, new ContainerItem(container, proportion, alignment));
        }
        
        public LayoutItem InsertSpacer(int index, int width, int height, int proportion = 0, LabelAlignment alignment = LabelAlignment.Default) {
            return InsertItem(index, new SpacerControl(width, height, proportion, alignment));
        }

        /// <summary>
        /// Inserts at index a square spacer of the given size with proportion 0.
        /// </summary>
        public LayoutItem InsertSquareSpacer(int index, int size) {
            return InsertSpacer(index, size, size, 0, LabelAlignment.Default);
        }

        public LayoutItem InsertFillSpacer(int index, int proportion) {
            return InsertSpacer(index, 0, 0, proportion, LabelAlignment.Default);
        }
        
        /// <summary>
        /// Searches direct items only and returns -1 when the control is not among them; FindItem
        /// with recursive looks into nested containers.
        /// </summary>
        public int IndexOfControl(Control control) {
            for (int i = 0; i < Items.Count; i++)
            {
                ControlItem controlItem = Items[i] as ControlItem;
                if (controlItem != null && controlItem.Control == control)
                {
                    return i;
                }
            }
            return -1;
        }
        
        public int IndexOfContainer(LayoutContainer container) {
            for (int i = 0; i < Items.Count; i++)
            {
                ContainerItem containerItem = Items[i] as ContainerItem;
                if (containerItem != null && containerItem.Container == container)
                {
                    return i;
                }
            }
            return -1;
        }
        
        /// <summary>
        /// Empties Items only: controls stay in the host's Controls, and nested containers keep
        /// their host and IsAttached flag.
        /// </summary>
        public void ClearItems() {
            Items.Clear();
        }
        
        public virtual void ApplyLayout() {
            // An empty container is skipped entirely, leaving its CurrentSize and the host's
            // minimum as they were.
            if (Items.Count == 0)
            {
                return;
            }
            Size size = Measure();
            // With Stretch set, the measured size becomes the host's minimum on the chosen axes;
            // Horizontal with a measured 250 by 90 sets only the minimum width, to 250. Only when
            // the minimum changes is CurrentSize re-read from Host.ClientSize, since a larger
            // minimum can enlarge the host.
            if (Stretch != LayoutDirection.None && Host != null)
            {
                Size minimumSize = Host.MinimumSize;
                switch (Stretch) {
                    case LayoutDirection.Horizontal:
                        minimumSize.Width = size.Width;
                        break;
                    case LayoutDirection.Vertical:
                        minimumSize.Height = size.Height;
                        break;
                    case LayoutDirection.Both:
                        minimumSize = size;
                        break;
                }
                if (minimumSize != Host.MinimumSize)
                {
                    Host.MinimumSize = minimumSize;
                    CurrentSize = Host.ClientSize;
                }
            }
            // Arrange receives the measured size; whether it uses that or CurrentSize is up to the
            // subclass.
            Arrange(size);
        }
        
        /// <summary>
        /// Component-wise maximum: (100, 30) against (120, 20) gives (120, 30).
        /// </summary>
        public static Size MaxSize(Size proposedSize, Size minimumSize) {
            if (proposedSize.Width < minimumSize.Width)
            {
                proposedSize.Width = minimumSize.Width;
            }
            if (proposedSize.Height < minimumSize.Height)
            {
                proposedSize.Height = minimumSize.Height;
            }
            return proposedSize;
        }

        public Size GetPreferredSize() {
            return MaxSize(Measure(), MinimumSize);
        }
        
        /// <summary>
        /// Hook called after each SetBounds layout; the base changes nothing and returns false.
        /// </summary>
        public virtual bool ChangeItems(LayoutDirection direction, int size, int availableOther) {
            return false;
        }
        
        public void SetBounds(Point origin, Size size) {
            // Unchanged bounds skip the layout unless the host's AutoSizeLayoutEngine has a
            // refresh pending; a host with another engine, or no host, never forces it.
            if (Origin == origin && CurrentSize == size)
            {
                AutoSizeLayoutEngine layoutEngine = Host?.LayoutEngine as AutoSizeLayoutEngine;
                if (layoutEngine == null || !layoutEngine.NeedsRefresh)
                {
                    return;
                }
            }
            Origin = origin;
            CurrentSize = size;
            ApplyLayout();
            ChangeItems(LayoutDirection.Horizontal, size.Width, size.Height);
        }

        public LayoutItem GetItem(int index) {
            return Items[index];
        }

        /// <summary>
        /// Checks all direct items before descending, so a direct match wins over a deeper one;
        /// nested containers are then searched depth first in item order. Returns the wrapping
        /// item, or null.
        /// </summary>
        public LayoutItem FindItem(LayoutContainer container, bool recursive = false) {
            foreach (LayoutItem item in Items)
            {
                ContainerItem containerItem = item as ContainerItem;
                if (containerItem != null && containerItem.Container == container)
                {
                    return containerItem;
                }
            }
            if (recursive)
            {
                foreach (LayoutItem item in Items)
                {
                    ContainerItem containerItem = item as ContainerItem;
                    if (containerItem != null)
                    {
                        LayoutItem found = containerItem.Container.FindItem(container, true);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same search order as the container overload, matching ControlItem wrappers by their
        /// control.
        /// </summary>
        public LayoutItem FindItem(Control control, bool recursive = false) {
            foreach (LayoutItem item in Items)
            {
                ControlItem controlItem = item as ControlItem;
                if (controlItem != null && controlItem.Control == control)
                {
                    return controlItem;
                }
            }
            if (recursive)
            {
                foreach (LayoutItem item in Items)
                {
                    ContainerItem containerItem = item as ContainerItem;
                    if (containerItem != null)
                    {
                        LayoutItem found = containerItem.Container.FindItem(control, true);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }
            }
            return null;
        }
    }
}
