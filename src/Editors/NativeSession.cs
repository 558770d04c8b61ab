/*
 * A session with the game's native side, from a tool that runs inside the game: requests (calls of
 * functions the game's runtime exports) run there through Execute, with their arguments marshalled
 * into the session's buffer (Context), and the game's memory is this process's memory. The session
 * counts as attached while it is enabled. MarshalBuffer is that buffer: scratch memory handed out
 * in pieces and taken back whole when the next request runs.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Accessors;
using App.Bindings;
using Lib.Hack;

namespace Editors
{
    public class NativeSession : ItemManager
    {
        private bool isEnabled = true;

        public MarshalBuffer Context { get; } = new MarshalBuffer(0x10000);

        public new void SetIsEnabled(bool enabled) => isEnabled = enabled;

        public override bool TryAttach() => isEnabled;

        /// <summary>Runs the request in the game and gives its result.</summary>
        public T Execute<T>(StructRequest<T> request)
        {
            Context.Reset();
            return Run(request);
        }

        /// <summary>Runs the requests one after another in one go, all arguments marshalled into the buffer at once.</summary>
        public T[] ExecuteAll<T>(StructRequest<T>[] requests)
        {
            Context.Reset();
            return requests.Select(Run).ToArray();
        }

        /// <summary>Runs the request without taking back the buffer, for requests made while another is marshalled or read.</summary>
        protected internal T Run<T>(StructRequest<T> request)
            => request.GetResult(this, GameThread.Call(request.Function, request.Arguments.Select(MarshalArgument).ToArray()));

        /// <summary>An argument as the function gets it: numbers and handles as they are, text as a C string, holders as their memory.</summary>
        protected virtual IntPtr MarshalArgument(object value)
        {
            switch (value)
            {
                case null: return IntPtr.Zero;
                case IntPtr p: return p;
                case int i: return (IntPtr)i;
                case uint u: return (IntPtr)u;
                case bool b: return (IntPtr)(b ? 1 : 0);
                case string s: return Context.Write(Encoding.UTF8.GetBytes(s + "\0"));
                case ValueSlot slot: return slot.Marshal(this);
                case ArgumentHolder args: return args.Marshal(this);
                default: throw new ArgumentException(value.GetType().Name);
            }
        }

        /// <summary>
        /// Where a value goes as an argument of a managed call: an object (its handle) as itself, a
        /// value of a value type as the address of a copy. MonoRuntime makes text a runtime string first.
        /// </summary>
        public virtual IntPtr MarshalValue(object value)
        {
            switch (value)
            {
                case null: return IntPtr.Zero;
                case IntPtr p: return p;
                case Native.NativeObject o: return o.Handle();
                default:
                    IntPtr copy = Context.Allocate(Marshal.SizeOf(value));
                    Marshal.StructureToPtr(value, copy, false);
                    return copy;
            }
        }
    }

    public class MarshalBuffer
    {
        private readonly IntPtr memory;
        private readonly int size;
        private int used;

        public MarshalBuffer(int size)
        {
            this.size = size;
            memory = Marshal.AllocHGlobal(size);
        }

        /// <summary>Counts the resets, so a holder can tell whether its piece is still its own.</summary>
        public int Generation { get; private set; }

        public void Reset()
        {
            used = 0;
            Generation++;
        }

        /// <summary>A zeroed piece of the buffer, aligned to 8 bytes.</summary>
        public IntPtr Allocate(int length)
        {
            if (used + length > size) throw new OutOfMemoryException();
            IntPtr piece = memory + used;
            Marshal.Copy(new byte[length], 0, piece, length);
            used += (length + 7) & ~7;
            return piece;
        }

        public IntPtr Write(byte[] bytes)
        {
            IntPtr piece = Allocate(bytes.Length);
            Marshal.Copy(bytes, 0, piece, bytes.Length);
            return piece;
        }
    }
}
