/*
 * Stand-in for the Windows API's kernel32.dll, for running on Linux under Mono. Only the calls the
 * library makes are here. MoveMemory copies bytes in this process for real; the process calls
 * answer from the StandInProcess table and fail as Windows does: OpenProcess of an unknown pid
 * gives a null handle, reading or writing an unmapped address or an exited process fails with
 * ERROR_PARTIAL_COPY, and a closed handle is invalid. Failed calls set the last error, which
 * Marshal.GetLastWin32Error does not see here; LastError gives it.
 */
using System;
using System.Collections.Generic;

namespace Lib.PInvoke
{
    public static class Kernel32
    {
        public const uint STILL_ACTIVE = 259;
        public const int ERROR_INVALID_HANDLE = 6;
        public const int ERROR_INVALID_PARAMETER = 87;
        public const int ERROR_PARTIAL_COPY = 299;

        private static readonly Dictionary<IntPtr, StandInProcess> Handles = new Dictionary<IntPtr, StandInProcess>();
        private static long _nextHandle = 0x100;

        [ThreadStatic] private static int _lastError;

        /// <summary>The error code the last failed call on this thread set (GetLastError).</summary>
        public static int LastError => _lastError;

        public static unsafe void MoveMemory(ref byte dest, IntPtr src, uint count)
        {
            fixed (byte* d = &dest)
                Buffer.MemoryCopy((void*)src, d, count, count);
        }

        public static unsafe void MoveMemory(IntPtr dest, ref byte src, uint count)
        {
            fixed (byte* s = &src)
                Buffer.MemoryCopy(s, (void*)dest, count, count);
        }

        public static IntPtr OpenProcess(uint desiredAccess, bool inheritHandle, int processId)
        {
            var process = StandInProcess.ById(processId);
            if (process == null)
                return Fail(ERROR_INVALID_PARAMETER, IntPtr.Zero);
            lock (Handles)
            {
                var handle = (IntPtr)(_nextHandle += 4);
                Handles[handle] = process;
                return handle;
            }
        }

        public static bool CloseHandle(IntPtr handle)
        {
            lock (Handles)
                return Handles.Remove(handle) || Fail(ERROR_INVALID_HANDLE, false);
        }

        public static bool GetExitCodeProcess(IntPtr process, out uint exitCode)
        {
            exitCode = 0;
            var target = Of(process);
            if (target == null)
                return Fail(ERROR_INVALID_HANDLE, false);
            exitCode = target.HasExited ? 0 : STILL_ACTIVE;
            return true;
        }

        /// <summary>A 32-bit process runs under WOW64 on the 64-bit Windows this stands in for.</summary>
        public static bool IsWow64Process(IntPtr process, out bool wow64Process)
        {
            var target = Of(process);
            wow64Process = target != null && target.Is32Bit;
            return target != null || Fail(ERROR_INVALID_HANDLE, false);
        }

        /// <summary>Lists the main module only (its base as the module handle).</summary>
        public static bool K32EnumProcessModules(IntPtr process, IntPtr[] modules, uint cb, out uint cbNeeded)
        {
            cbNeeded = 0;
            var target = Of(process);
            if (target == null)
                return Fail(ERROR_INVALID_HANDLE, false);
            if (target.HasExited)
                return Fail(ERROR_PARTIAL_COPY, false);
            cbNeeded = (uint)IntPtr.Size;
            if (modules != null && cb >= IntPtr.Size)
                modules[0] = target.ModuleBase;
            return true;
        }

        public static unsafe bool ReadProcessMemory(IntPtr process, IntPtr baseAddress, ref byte buffer, IntPtr size, out IntPtr bytesRead)
        {
            bytesRead = IntPtr.Zero;
            var region = Region(process, baseAddress, size, out int index);
            if (region == null)
                return false;
            fixed (byte* d = &buffer)
                System.Runtime.InteropServices.Marshal.Copy(region, index, (IntPtr)d, (int)size);
            bytesRead = size;
            return true;
        }

        public static unsafe bool WriteProcessMemory(IntPtr process, IntPtr baseAddress, ref byte buffer, IntPtr size, out IntPtr bytesWritten)
        {
            bytesWritten = IntPtr.Zero;
            var region = Region(process, baseAddress, size, out int index);
            if (region == null)
                return false;
            fixed (byte* s = &buffer)
                System.Runtime.InteropServices.Marshal.Copy((IntPtr)s, region, index, (int)size);
            bytesWritten = size;
            return true;
        }

        private static byte[] Region(IntPtr process, IntPtr address, IntPtr size, out int index)
        {
            index = 0;
            var target = Of(process);
            if (target == null)
                return Fail(ERROR_INVALID_HANDLE, (byte[])null);
            return target.Find((long)address, (long)size, out index) ?? Fail(ERROR_PARTIAL_COPY, (byte[])null);
        }

        private static StandInProcess Of(IntPtr handle)
        {
            lock (Handles)
                return Handles.TryGetValue(handle, out var process) ? process : null;
        }

        internal static T Fail<T>(int error, T result)
        {
            _lastError = error;
            return result;
        }
    }
}
