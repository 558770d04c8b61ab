/*
 * Five pointers an emulator keeps side by side, read in one piece: int for a 32-bit emulator,
 * IntPtr for a 64-bit one (VirtuaNesHost).
 */
using System.Runtime.InteropServices;

namespace App.Codegen
{
    [StructLayout(LayoutKind.Sequential)]
    public struct HandleSet<T> where T : struct
    {
        public T Handle1;
        public T Handle2;
        public T Handle3;
        public T Handle4;
        public T Handle5;
    }
}
