/*
 * Moves an object's position through a source that reads and writes a Vector3. Every operation
 * goes through GetPosition and SetPosition, so a source must be set before any of them is called.
 * SaveRestorePoint records a point, SwapWithRestorePoint jumps there while remembering the prior
 * position, and UndoSwap returns to that prior position. StepUp and StepDown shift only
 * Z, by step sizes fixed at construction.
 */
using System.Numerics;

using Vector3 = System.Numerics.Vector3;

namespace App.Controls
{
    public class PositionController
    {
        #region 字段和属性

        private IPositioned source;
        private VectorEditor editor;

        /// <summary>
        /// Both steps default to 0, and then the step methods write back an unchanged position.
        /// </summary>
        private readonly float upStep;
        private readonly float downStep;

        // 备份位置原值
        private Vector3 restorePoint;
        /// <summary>
        /// Holds the position captured just before the last swap, and stays zero until a swap
        /// happens.
        /// </summary>
        private Vector3 previousPosition;

        public PositionController(IPositioned source = null, VectorEditor editor = null, float upStep = 0.0f, float downStep = 0.0f)
        {
            SetSource(source);
            SetEditor(editor);
            this.upStep = upStep;
            this.downStep = downStep;
        }

        #region Getter、Setter

        [System.Runtime.CompilerServices.SpecialName]
        public IPositioned GetSource()
        {
            return source;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetSource(IPositioned value)
        {
            source = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public VectorEditor GetEditor()
        {
            return editor;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetEditor(VectorEditor value)
        {
            editor = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public float GetUpStep()
        {
            return upStep;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public float GetDownStep()
        {
            return downStep;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private Vector3 GetRestorePoint()
        {
            return restorePoint;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetRestorePoint(Vector3 value)
        {
            restorePoint = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private Vector3 GetPreviousPosition()
        {
            return previousPosition;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetPreviousPosition(Vector3 value)
        {
            previousPosition = value;
        }

        #endregion

        #endregion

        /// <summary>
        /// 读取坐标
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public Vector3 GetPosition()
        {
            return GetSource().Position();
        }

        /// <summary>
        /// 写入坐标
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void SetPosition(Vector3 value)
        {
            GetSource().WriteValue(value);
        }

        /// <summary>
        /// 固定原始坐标
        /// </summary>
        public void SaveRestorePoint()
        {
            SetRestorePoint(GetPosition());
        }

        /// <summary>
        /// 交换位置
        /// </summary>
        public void SwapWithRestorePoint()
        {
            // A restore point of exactly (0,0,0) counts as unsaved. Example: with restore point
            // (1,2,3) and current position (4,5,6), previous becomes (4,5,6) and the object moves
            // to (1,2,3). The restore point stays, so later swaps can use it again.
            if (GetRestorePoint() != default(Vector3))  // 不是默认值，假定已固定
            {
                SetPreviousPosition(GetPosition());   // 输出坐标 = 当前坐标
                SetPosition(GetRestorePoint());  // 当前坐标 = 固定坐标
            }
        }

        /// <summary>
        /// 撤销
        /// </summary>
        public void UndoSwap()
        {
            // In the example above, this moves the object back from (1,2,3) to (4,5,6).
            // previousPosition is kept, so calling this again writes the same value.
            if (GetPreviousPosition() != default(Vector3))  // 不是默认值，假定已成功交换位置
            {
                SetPosition(GetPreviousPosition());  // 当前坐标 = 输出坐标
            }
        }

        /// <summary>
        /// 回到固定点
        /// </summary>
        public void RestorePosition()
        {
            // Unlike the swap, this records nothing, so a later UndoSwap returns to the
            // position from the last swap.
            if (GetRestorePoint() != default(Vector3))
            {
                SetPosition(GetRestorePoint());
            }
        }

        /// <summary>
        /// 增加Z坐标
        /// </summary>
        public void StepUp()
        {
            var v3 = GetPosition();
            // With Z = 10 and an up step of 0.5 the result is 10.5; X and Y are written back
            // unchanged.
            v3.Z += GetUpStep();
            SetPosition(v3);
        }

        /// <summary>
        /// 减少Z坐标
        /// </summary>
        public void StepDown()
        {
            Vector3 v3 = GetPosition();
            // A positive down step lowers Z: 10 with a step of 0.5 gives 9.5.
            v3.Z -= GetDownStep();
            SetPosition(v3);
        }

        public void RefreshEditor()
        {
            // The null check lets the controller work without an editor. The editor reads the
            // position from memory.
            GetEditor()?.TryApply();
        }
    }
}
