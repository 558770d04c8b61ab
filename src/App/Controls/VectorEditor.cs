/*
 * Base for editors that show a Vector3 as three NumericUpDown fields and convert between the
 * fields' decimals and the vector's floats. Subclasses create the fields and store them in the
 * array that GetInputs returns.
 */
using System.Windows.Forms;

using Vector3 = System.Numerics.Vector3;

namespace App.Controls
{
    public abstract class VectorEditor : ReadWriteBinding<Vector3>
    {
        /// <summary>
        /// Holds nulls until a subclass stores its inputs, so ReadValue and WriteValue need that
        /// done first.
        /// </summary>
        private readonly NumericUpDown[] inputs = new NumericUpDown[3];  // X、Y、Z轴坐标

        [System.Runtime.CompilerServices.SpecialName]
        public NumericUpDown[] GetInputs()
        {
            return inputs;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override Vector3 ReadValue()  // 获取当前面板中的坐标值
        {
            // Narrowing each decimal to float rounds it to float precision.
            return new Vector3((float)GetInputs()[0].Value, (float)GetInputs()[1].Value, (float)GetInputs()[2].Value);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override void WriteValue(Vector3 value)
        {
            GetInputs()[0].Value = (decimal)value.X;
            GetInputs()[1].Value = (decimal)value.Y;
            GetInputs()[2].Value = (decimal)value.Z;
        }

        public object Components
        {
            get
            {
                var v3 = ReadValue();
                return new float[] { v3.X, v3.Y, v3.Z };
            }
        }
    }
}
