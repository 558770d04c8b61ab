/*
 * Draws a property's value as a check box inside a property grid cell, ticked when the value
 * converts to true and empty otherwise, then clips that area so later text drawing skips it.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace App.Controls2
{
    public class CheckBoxEditor : UITypeEditor
    {
        public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            ControlPaint.DrawCheckBox(e.Graphics, e.Bounds, System.Convert.ToBoolean(e.Value) ? ButtonState.Checked : ButtonState.Normal);
            e.Graphics.ExcludeClip(e.Bounds);
        }
    }
}
