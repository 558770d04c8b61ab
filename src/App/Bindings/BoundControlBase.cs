/*
 * Base for input fields that bind a WinForms control property to a member of a model object. The
 * model comes from the parent's data source provider at construction. Arrange binds the control
 * property named through SetControlProperty to the member named by Caption. TryApply then tells
 * notifying models that the member changed.
 */
using App.Codegen;
using App.Controls2;
using Native;
using Utilities;
using System;

namespace App.Bindings
{
    public abstract class BoundControlBase : WizardPage
    {
        private object _boundValue;

        private string _propertyName;

        public object GetBoundValue()
        {
            return _boundValue;
        }

        public void SetBoundValue(object value)
        {
            _boundValue = value;
        }

        public string GetControlProperty()
        {
            return _propertyName;
        }

        protected void SetControlProperty(string value)
        {
            _propertyName = value;
        }

        public BoundControlBase()
        {
            // The null-conditional calls leave the host null when there is no parent or no
            // provider.
            SetBoundValue(GetParent()?.ValueFactory?.Invoke());
        }

        protected override void Arrange()
        {
            base.Arrange();
            try
            {
                // Formatting is enabled so Format and Parse handlers can convert values; a failed
                // binding is only logged, which also skips the next call.
                Control().DataBindings.Add(GetControlProperty(), GetBoundValue(), Caption(), formattingEnabled: true);
                // In the shown subclasses this makes the control read-only, or disables it.
                SetReadOnly(true);
            }
            catch (Exception ex)
            {
                ConsoleLog.Error(ex);
            }
        }

        public override bool TryApply()
        {
            if (!base.IsReadable())
            {
                return false;
            }
            // Only NotifyingObject hosts get the PropertyChanged call for Caption; other hosts are
            // left as they are.
            if (GetBoundValue() is NotifyingObject notifyingObject)
            {
                notifyingObject.RaisePropertyChanged(Caption());
            }
            return true;
        }

        public override bool TryCancel()
        {
            return true;
        }
    }
}
