/*
 * The block of guest memory VirtuaNesHost reads in one marshalled piece: the NES's 2 KiB of work RAM.
 */
using System.Runtime.InteropServices;

namespace App.Codegen
{
    [StructLayout(LayoutKind.Sequential)]
    public struct MemoryBlock
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 0x800)]
        public byte[] Data;
    }
}
