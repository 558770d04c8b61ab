/*
 * Places the editor's three number inputs in one line after its label. They go either directly
 * into the host container or, when the nested flag is set, into an extra flow layout added to that
 * host.
 */
using Annotations;
using App.Controls;
using App.Controls2;

using System.Windows.Forms;

namespace Native
{
    public class FlaggedVectorEditor : VectorEditor
    {
        #region 字段和属性

        /// <summary>
        /// Set from the constructor's nested argument and read by Build to choose where the inputs
        /// go.
        /// </summary>
        private bool nestedLayout;

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsNested()
        {
            return nestedLayout;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetNested(bool value)
        {
            nestedLayout = value;
        }
        #endregion

        public FlaggedVectorEditor(string caption = null, string description = null, bool nested = false)
        {
            SetTexts(caption, description);
            SetNested(nested);
        }

        protected override void Build()
        {
            LayoutContainer row = AddRow(null, LabelAlignment.Expand, false);
            SetHost(new FlowLayout(LayoutDirection.Horizontal));
            row.AddContainer(this.GetHost(), 0);

            LayoutContainer target;
            if (IsNested())
            {
                target = new FlowLayout(LayoutDirection.Vertical);
                this.GetHost().AddContainer(target);
            }
            else
            {
                target = this.GetHost();
            }

            for (int index = 0; index < 3; index++)
            {
                // Each input accepts the whole int range with six decimal places. A vector
                // component outside that range makes the Value setter in LoadValue throw.
                NumericUpDown input = new NumericUpDown
                {
                    Minimum = int.MinValue,
                    Maximum = int.MaxValue,
                    Margin = Padding.Empty,
                    AutoSize = false,
                    DecimalPlaces = 6
                };
                input.KeyDown += OnKeyDown;
                target.AddControl(input);
                // Storing the input here is what lets ReadValue and LoadValue reach it.
                this.GetInputs()[index] = input;
            }
            AddButtons(this.GetHost(), 2);

            SetControl(this.GetInputs()[0]);
            // Only the middle input gets side margins, which leaves a 5 pixel gap on each side of
            // Y.
            this.GetInputs()[1].Margin = new Padding { Left = 5, Right = 5 };  // 坐标数字之间的间距
        }
    }
}
