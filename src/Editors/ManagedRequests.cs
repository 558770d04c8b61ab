/*
 * Requests for functions a game's Mono runtime exports, built by MonoRuntime.GetRequests() and run by
 * NativeSession.Execute. StructRequest gives the function's return value as T; ManagedCall gives an
 * ObjectValue, read from its out slot (a field's value) or from the returned object (boxed when of a
 * value type); ObjectRequest has no result. ValueSlot is a slot in the game's memory that a call
 * fills (a value read, an exception thrown) or that carries a value in; ArgumentHolder is the array
 * of arguments of a managed call.
 */
using System;
using System.Linq;
using Accessors;

namespace Editors
{
    public class StructRequest<T>
    {
        public StructRequest(string function, params object[] arguments)
        {
            Function = function;
            Arguments = arguments;
        }

        public string Function { get; }

        public object[] Arguments { get; }

        /// <summary>The result from the function's return value: its bits taken as T.</summary>
        public virtual T GetResult(NativeSession session, IntPtr returned) => System.Runtime.CompilerServices.Unsafe.As<IntPtr, T>(ref returned);
    }

    public class ManagedCall : StructRequest<ObjectValue>
    {
        private readonly ValueSlot resultSlot;

        public ManagedCall(ValueSlot resultSlot, string function, params object[] arguments) : base(function, arguments)
        {
            this.resultSlot = resultSlot;
        }

        /// <summary>A call that returns no object gives null.</summary>
        public override ObjectValue GetResult(NativeSession session, IntPtr returned)
        {
            var runtime = (MonoRuntime)session;
            if (resultSlot != null) return resultSlot.ResolveResult(runtime);
            return returned == IntPtr.Zero ? null : new ObjectValue(runtime, returned, runtime.IsValueObject(returned));
        }
    }

    public class ObjectRequest : StructRequest<VoidResult>
    {
        public ObjectRequest(string function, params object[] arguments) : base(function, arguments)
        {
        }

        public override VoidResult GetResult(NativeSession session, IntPtr returned) => null;
    }

    public sealed class VoidResult
    {
    }

    public class ValueSlot
    {
        private const int SlotSize = 64;

        private object value;
        private bool hasValue;
        private NativeSession session;
        private IntPtr slot;
        private int generation;

        public void SetValue(object value)
        {
            this.value = value;
            hasValue = true;
        }

        /// <summary>The slot's address, or the value itself when it is an object, as the runtime takes it.</summary>
        public IntPtr Marshal(NativeSession owner)
        {
            if (hasValue) return owner.MarshalValue(value);
            if (session != owner || generation != owner.Context.Generation || slot == IntPtr.Zero)
            {
                session = owner;
                generation = owner.Context.Generation;
                slot = owner.Context.Allocate(SlotSize);
            }
            return slot;
        }

        /// <summary>What the last call left in the slot, as a value of the runtime given.</summary>
        public ObjectValue ResolveResult(MonoRuntime runtime)
            => new ObjectValue(runtime, slot == IntPtr.Zero ? IntPtr.Zero : session.ReadPointer(slot));
    }

    public class ArgumentHolder
    {
        private readonly object[] arguments;

        public ArgumentHolder(object[] arguments)
        {
            this.arguments = arguments;
        }

        /// <summary>The array of the arguments' addresses (null for no arguments).</summary>
        public IntPtr Marshal(NativeSession session)
        {
            if (arguments == null) return IntPtr.Zero;
            var values = arguments.Select(session.MarshalValue).ToArray();
            IntPtr array = session.Context.Allocate(IntPtr.Size * values.Length);
            for (int i = 0; i < values.Length; i++) System.Runtime.InteropServices.Marshal.WriteIntPtr(array, i * IntPtr.Size, values[i]);
            return array;
        }
    }

    public class BuildException : Exception
    {
        public BuildException(string message) : base(message)
        {
        }
    }
}
