/*
 * Provides the base for option dialogs that hold a tree of child widgets, give them a shared value
 * getter, and drive them as a group. A dialog is built between BeginScope and EndScope, which push
 * it onto ControlBase.HostStack and pop it off again, and suspend its host control's layout in
 * between. Each child copies its parent's ValueFactory when constructed, so its values resolve
 * through the parent's ResolveValue and cache. TryApply, TryCancel and ApplyNumber reach every
 * child, and SaveValues and LoadValues map named children onto nested dictionaries written to or
 * read from JSON files.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Windows.Forms;
using Accessors;
using Annotations;
using App.Bindings;
using App.Codegen;
using Resources;
using Utilities;

namespace Native {
    public abstract class DialogBase : ControlBase {
        private Control? hostControl;

        private LayoutContainer? container;

        private bool expand = true;

        /// <summary>
        /// While true, ResolveValue keeps the first non-null getter result in cachedValue instead
        /// of calling the getter on every read.
        /// </summary>
        private bool isCaching;

        private Type? valueType;

        /// <summary>
        /// The current value. It is cached upon calling the getter, if caching is enabled.
        /// </summary>
        private object? cachedValue;

        /// <summary>
        /// The dialog used to get numbers from the user when the corresponding button is pressed.
        /// </summary>
        private static TextInputDialog? inputDialog;

        /// <summary>
        /// The value getter.
        /// </summary>
        protected Func<object?>? factory;

        /// <summary>
        /// The control that is attached to the widget.
        /// </summary>
        public Control? GetHostControl() {
            return hostControl;
        }

        public void SetHostControl(Control? value) {
            hostControl = value;
        }

        /// <summary>
        /// The root layout container.
        /// </summary>
        public LayoutContainer? GetContainer() {
            return container;
        }

        protected void SetContainer(LayoutContainer? value) {
            container = value;
        }

        public WeakReference<DialogBase>? SelfReference { get; set; }

        public bool IsExpanded() {
            return expand;
        }

        public void SetExpanded(bool value) {
            expand = value;
        }

        /// <summary>
        /// A collection of all sub-widgets.
        /// </summary>
        public List<ControlBase> Children { get; } = [];

        /// <summary>
        /// Specifies if the value returned by the getter is cached.
        /// </summary>
        public bool GetIsCaching() {
            return isCaching;
        }

        public void SetIsCaching(bool value) {
            isCaching = value;
        }

        /// <summary>
        /// Gets a function resolving the current value, or sets the value getter.
        /// </summary>
        public Func<object?> ValueFactory {
            // The getter returns a delegate bound to this instance's ResolveValue, not the stored
            // factory, so whoever calls it goes through this dialog's caching.
            get {
                return ResolveValue;
            }
            set {
                factory = value;
            }
        }

        /// <summary>
        /// The value type. It is either set by the user, taken from the parent, or taken from
        /// the type of the value.
        /// </summary>
        public Type? GetValueType() {
            return valueType;
        }

        public void SetValueType(Type? value) {
            valueType = value;
        }

        protected object? GetCachedValue() {
            return cachedValue;
        }

        protected void SetCachedValue(object? value) {
            cachedValue = value;
        }

        protected static TextInputDialog? GetInputDialog() {
            return inputDialog;
        }

        protected static void SetInputDialog(TextInputDialog? value) {
            inputDialog = value;
        }

        /// <summary>
        /// A dialog built while a parent is available takes the parent's ValueFactory, which is the
        /// parent's ResolveValue, and the parent's value type. WithValue or the other With methods
        /// can replace them afterwards.
        /// </summary>
        public DialogBase() {
            SelfReference = new(this);

            DialogBase? parent = GetParent();

            if (parent != null) {
                ValueFactory = parent.ValueFactory;
                SetValueType(parent.GetValueType());
            }
        }

        public override void Reset() {
            if (GetHostControl() == null) {
                CreateControl();
            }
        }

        protected virtual void CreateControl() {
        }

        /// <summary>
        /// Adds the specified child control to the children collection.
        /// </summary>
        /// <param name="control">The control to be added.</param>
        public void AddChild(ControlBase control) {
            Children.Add(control);
        }

        /// <summary>
        /// Each read creates a new LayoutScope, which calls BeginScope at once, so read it only in
        /// a using statement whose disposal runs EndScope.
        /// </summary>
        public LayoutScope Scope => new(this);

        /// <summary>
        /// Specifies that all following child widgets are within this widget.
        /// </summary>
        /// <returns>The object instance, to chain calls.</returns>
        public DialogBase BeginScope() {
            // Scopes must close in reverse order: EndScope pops the stack and checks that the
            // popped entry is this dialog.
            ControlBase.HostStack.Push(this);
            Reset();
            GetHostControl()?.SuspendLayout();
            return this;
        }

        /// <summary>
        /// Specifies the end of a setter chain.
        /// </summary>
        public virtual void EndScope() {
            // Children are reset while this dialog is still on top of HostStack, which creates any
            // host controls they still lack.
            foreach (ControlBase widget in Children) {
                widget.Reset();
            }

            if (ControlBase.HostStack.Pop() != this) {
                throw new InvalidOperationException(StringTable.GetString344());
            }

            GetHostControl()?.ResumeLayout(false);
        }

        /// <summary>
        /// Gets the value from the getter, caching it while caching is enabled.
        /// </summary>
        /// <returns>The current value.</returns>
        public object? ResolveValue() {
            // The factory must be set first, because with it null either branch throws. A getter
            // that returns null is called again on every read, since ??= only stores non-null
            // results.
            if (GetIsCaching()) {
                cachedValue ??= factory!();

                return cachedValue;
            } else {
                return factory!();
            }
        }

        /// <summary>
        /// Sets a fixed value as the getter result.
        /// </summary>
        /// <param name="value">The value. Its type is used as the value type.</param>
        /// <returns>The object instance.</returns>
        public DialogBase WithValue(object value) {
            // The lambda captures value, so every call returns that same object; a null argument
            // throws at GetType.
            factory = () => value;
            SetValueType(value.GetType());
            return this;
        }

        public DialogBase WithTypedFactory<T>(Func<T> getter) where T : class {
            factory = getter;
            SetValueType(typeof(T));
            return this;
        }

        public DialogBase WithFactoryAndType(Func<object?> getter, Type type) {
            factory = getter;
            SetValueType(type);
            return this;
        }

        public override void Initialize() {
            // Clearing the getter drops the reference to the value source, and ResolveValue on
            // this dialog throws until a new getter is set. DialogBase children are cleared the
            // same way.
            factory = null;

            foreach (ControlBase control in Children) {
                control.Initialize();
            }
        }

        public void AttachStandardButtons(LayoutContainer container, bool addFileButtons, bool addValueButton) {
            WinFormsExtensions.CreateButtons(container, new (string, EventHandler)[] {
                (ErrorMessages.ApplyText(), new EventHandler(HandleApply)),
                (ErrorMessages.CancelText(), new EventHandler(HandleCancel)),
            }, 0, false);

            if (addFileButtons) {
                // Save is wired to SaveValuesToFile, which writes the values to a file, and Load to
                // LoadValuesFromFile, which reads them back.
                WinFormsExtensions.CreateButtons(container, new (string, EventHandler)[] {
                    (ErrorMessages.SaveText(), new EventHandler(SaveValuesToFile)),
                    (ErrorMessages.LoadText(), new EventHandler(LoadValuesFromFile)),
                }, 0, false);
            }

            if (addValueButton) {
                WinFormsExtensions.CreateButton(container, ErrorMessages.ValueText(), OnValueButtonClick, 0, StringTable.GetString12(), false);
            }
        }

        public void AddButton(string key, EventHandler eventHandler, int weight = 0, string tooltip = "", bool isDelay = false) {
            LayoutContainer? container = GetContainer();

            // No container exists until a layout has set one, so buttons requested earlier are
            // dropped without notice; the AttachButtons overloads return null in that case.
            if (container == null) {
                return;
            }

            WinFormsExtensions.CreateButton(container, key, eventHandler, weight, tooltip, isDelay);
        }

        public List<ButtonBase>? AttachButtons((string Key, EventHandler EventHandler)[] buttons, int weight = 0, bool isDelay = false) {
            LayoutContainer? container = GetContainer();

            if (container == null) {
                return null;
            }

            return WinFormsExtensions.CreateButtons(container, buttons, weight, isDelay);
        }

        public List<ButtonBase>? AttachButtons((string Key, Action Action)[] buttons, int weight = 0, bool isDelay = false) {
            LayoutContainer? container = GetContainer();

            if (container == null) {
                return null;
            }

            return WinFormsExtensions.CreateButtons(container, buttons, weight, isDelay);
        }

        public void AttachToggles((string Key, Action<bool> Action)[] toggles, int weight = 0) {
            LayoutContainer? container = GetContainer();

            if (container == null) {
                return;
            }

            WinFormsExtensions.CreateButtons(container, toggles, weight);
        }

        public void ShowMessage(string text) {
            GetContainer()?.AddControl(new Label { Text = text }, 0, LabelAlignment.Center);
        }

        public void LoadValues(Dictionary<string, object?> dictionary) {
            foreach (ControlBase widget in Children) {
                if (widget is DialogBase dialog) {
                    // A named child reads its own nested dictionary when there is one (read from a
                    // file, it is still a JsonElement); otherwise the whole dictionary is passed down.
                    if (!string.IsNullOrEmpty(widget.Caption()) && dictionary.TryGetValue(widget.Caption(), out object? nested) && (nested is JsonElement nestedElement ? JsonHelper.ToObject(nestedElement) : nested) is Dictionary<string, object?> nestedDictionary) {
                        dialog.LoadValues(nestedDictionary);
                    } else {
                        dialog.LoadValues(dictionary);
                    }
                } else {
                    // An error from one option is logged and skipped, so the remaining children
                    // still load.
                    try {
                        // Only WizardPage children whose caption is present as a key receive a
                        // value; all others keep what they have.
                        if (!string.IsNullOrEmpty(widget.Caption()) && dictionary.TryGetValue(widget.Caption(), out object? value) && widget is WizardPage page) {
                            // System.Text.Json fills object slots with JsonElement values, so
                            // these are converted before they reach the page.
                            if (value is JsonElement element) {
                                value = JsonHelper.ToObject(element);
                            }

                            page.LoadValue(value);
                        }
                    } catch (Exception exception) {
                        ConsoleLog.Error(exception);
                    }
                }
            }
        }

        /// <summary>
        /// Example: a child dialog captioned Items holding a page Count that returns 5, plus an
        /// uncaptioned child dialog holding a page Seed that returns 3, produce {Items: {Count: 5},
        /// Seed: 3}. LoadValues walks the same shape back.
        /// </summary>
        public void SaveValues(Dictionary<string, object?> dictionary) {
            foreach (ControlBase widget in Children) {
                if (widget is DialogBase dialog) {
                    // Only create a new dictionary if the widget has a name, otherwise pass the
                    // current collection, so the nested children are added to the parent.
                    if (!string.IsNullOrEmpty(widget.Caption())) {
                        Dictionary<string, object?> container = [];

                        dictionary[widget.Caption()] = container;

                        dialog.SaveValues(container);
                    } else {
                        dialog.SaveValues(dictionary);
                    }
                } else {
                    if (!string.IsNullOrEmpty(widget.Caption()) && widget is WizardPage page) {
                        object? value = page.GetValue();

                        // Null values are left out, so on load those pages keep their current
                        // value.
                        if (value != null) {
                            dictionary[widget.Caption()] = value;
                        }
                    }
                }
            }
        }

        public void LoadValuesFromFile(object? sender, EventArgs e) {
            // The file helper's result is used only when it is non-null; a null result leaves
            // every option unchanged.
            if (WinFormsExtensions.LoadFromFile<Dictionary<string, object?>>(null) is { } dictionary) {
                LoadValues(dictionary);
            }
        }

        public void SaveValuesToFile(object? sender, EventArgs e) {
            Dictionary<string, object?> dictionary = [];

            SaveValues(dictionary);

            WinFormsExtensions.TrySaveToFile(dictionary, null, null);
        }

        private void OnValueButtonClick(object? sender, EventArgs e) {
            // One input dialog is created on first use and then shared by every dialog instance.
            inputDialog ??= new();

            if (inputDialog.ShowDialog() == DialogResult.OK) {
                // build the integer from the user based on their selections.
                string input = inputDialog.GetNumberBox().Text.ToLower();
                // Signed is requested only when the box is checked and the text starts with a plus
                // or minus sign.
                bool isSigned = inputDialog.GetCheckBox().Checked && (GeneralExtensions.StartsWithChar(input, '+') || GeneralExtensions.StartsWithChar(input, '-'));
                // Text containing the marker string is parsed in base 16 and anything else in base
                // 10. Base 16 takes no minus sign, so a negative hex number is parsed without it
                // and negated. Text that is not a number in that base is logged and changes nothing.
                int fromBase = input.Contains(StringTable.GetString345()) ? 16 : 10;
                bool negativeHex = fromBase == 16 && GeneralExtensions.StartsWithChar(input, '-');
                int value;
                try {
                    value = Convert.ToInt32(negativeHex ? input.Substring(1) : input, fromBase);
                } catch (Exception exception) when (exception is FormatException or ArgumentException or OverflowException) {
                    ConsoleLog.Error(exception);
                    return;
                }
                if (negativeHex) {
                    value = -value;
                }

                ApplyNumber(value, isSigned);
            }
        }

        public event CancelEventHandler? Refreshing;

        public event CancelEventHandler? Writing;

        public event ViewEventHandler? Refreshed;

        public event ViewEventHandler? Written;

        public override bool TryApply() {
            // Refreshing handlers can veto: when eventArgs.IsVisible() is true after they run, nothing is
            // applied and false is returned.
            VisibilityHolder eventArgs = new(this);

            Refreshing?.Invoke(eventArgs);

            if (eventArgs.IsVisible()) {
                return false;
            }

            // Caching is on while children apply, so children that read through this dialog's
            // ResolveValue share one getter call. The cache is cleared first so a stale value from
            // an earlier pass is not reused.
            if (Children.Count != 0) {
                SetCachedValue(null);

                SetIsCaching(true);

                foreach (ControlBase widget in Children) {
                    widget.TryApply();
                }

                SetIsCaching(false);
            }

            Refreshed?.Invoke(eventArgs);

            return true;
        }

        public override bool TryCancel() {
            VisibilityHolder eventArgs = new(this);

            Writing?.Invoke(eventArgs);

            if (eventArgs.IsVisible()) {
                return false;
            }

            if (Children.Count != 0) {
                SetIsCaching(true);

                SetCachedValue(null);

                foreach (ControlBase widget in Children) {
                    widget.TryCancel();
                }

                SetIsCaching(false);
            }

            Written?.Invoke(new ControlHolder(this));

            return true;
        }

        /// <summary>
        /// Runs an action with the cache cleared and enabled, so repeated value reads inside it
        /// call the getter only once. Caching is switched off afterwards, but the stored value
        /// stays until the next clear.
        /// </summary>
        public void RunSuspended(Action action) {
            SetIsCaching(true);

            SetCachedValue(null);

            action();

            SetIsCaching(false);
        }

        /// <summary>
        /// Passes the number and sign flag to every child; DialogBase children forward it further
        /// down the tree.
        /// </summary>
        public override void ApplyNumber(int value, bool signed) {
            foreach (ControlBase widget in Children) {
                widget.ApplyNumber(value, signed);
            }
        }
    }
}
