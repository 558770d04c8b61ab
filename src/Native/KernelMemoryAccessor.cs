/*
 * Implements MemoryAccessor over the process's own address space by copying bytes with
 * Kernel32.MoveMemory, exposing one shared instance.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using App.Controls;
using Lib.PInvoke;

namespace Native;

/// <summary>
/// Reads and writes memory of the current process.
/// </summary>
public class KernelMemoryAccessor : MemoryAccessor
{
    private static readonly KernelMemoryAccessor _instance = new KernelMemoryAccessor();

    public static KernelMemoryAccessor Instance() {
        return _instance;
    }

    #region Read
    /// <summary>
    /// Always returns true, since MoveMemory reports no failure.
    /// </summary>
    public override bool ReadRaw(IntPtr p, ref byte bits, int offset) {
		Kernel32.MoveMemory(ref bits, p, (uint)offset);
		return true;
    }
    #endregion

    #region Write
    public override bool WriteRaw(IntPtr p, ref byte bits, int offset) {
		Kernel32.MoveMemory(p, ref bits, (uint)offset);
		return true;
    }
    #endregion



    #region Delegates
	
    /// <summary>
    /// Reads the pointer at addr and adds slot pointer-sized slots, e.g. slot 3 adds 24 on
    /// 64-bit; the function pointer stored in that slot becomes the delegate target.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public TDelegate ReadVirtualFunction<TDelegate>(IntPtr addr, int slot) where TDelegate : Delegate
    {
		IntPtr vtable = ReadPointer(addr);
		int slotOffset = slot * IntPtr.Size;
		return Marshal.GetDelegateForFunctionPointer<TDelegate>(ReadPointer(vtable + slotOffset));
    }
    #endregion
}
