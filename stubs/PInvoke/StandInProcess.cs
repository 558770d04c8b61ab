/*
 * Stand-in for the other programs on a Windows desktop: the table of target processes that the
 * Kernel32 and User32 stand-ins answer from. Each target has a pid, a main thread id, one window
 * (class and title), a bitness, a main module base and memory regions at chosen addresses. Tests
 * and the example create the targets they attach to; Exit removes one, as when the game quits.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lib.PInvoke
{
    public sealed class StandInProcess
    {
        private static readonly List<StandInProcess> Running = new List<StandInProcess>();
        private static int _nextId = 0x1000;

        private readonly SortedDictionary<long, byte[]> _regions = new SortedDictionary<long, byte[]>();

        public int Pid { get; }
        public int ThreadId { get; }
        public IntPtr Window { get; }
        public string WindowClass { get; }
        public string WindowTitle { get; set; }
        public bool Is32Bit { get; }
        public IntPtr ModuleBase { get; }
        public bool HasExited { get; private set; }

        private StandInProcess(string windowClass, string windowTitle, bool is32Bit, long moduleBase)
        {
            lock (Running)
            {
                Pid = _nextId += 4;
                ThreadId = _nextId += 4;
                Window = (IntPtr)(_nextId += 4);
                Running.Add(this);
            }
            WindowClass = windowClass;
            WindowTitle = windowTitle;
            Is32Bit = is32Bit;
            ModuleBase = (IntPtr)moduleBase;
        }

        /// <summary>Starts a target with a window of the given class and title.</summary>
        public static StandInProcess Start(string windowClass, string windowTitle, bool is32Bit = false, long moduleBase = 0x400000)
            => new StandInProcess(windowClass, windowTitle, is32Bit, moduleBase);

        /// <summary>Maps a zero-filled region of size bytes at address, or the given bytes there.</summary>
        public StandInProcess Map(long address, int size) => Map(address, new byte[size]);

        public StandInProcess Map(long address, byte[] contents)
        {
            lock (_regions) _regions[address] = contents;
            return this;
        }

        /// <summary>The game quits: its window goes away and its memory can no longer be reached.</summary>
        public void Exit()
        {
            HasExited = true;
            lock (Running) Running.Remove(this);
        }

        internal static StandInProcess ById(int pid)
        {
            lock (Running) return Running.FirstOrDefault(p => p.Pid == pid);
        }

        internal static StandInProcess ByThread(int threadId)
        {
            lock (Running) return Running.FirstOrDefault(p => p.ThreadId == threadId);
        }

        internal static StandInProcess ByWindow(IntPtr hWnd)
        {
            lock (Running) return Running.FirstOrDefault(p => p.Window == hWnd);
        }

        internal static StandInProcess FindWindow(string windowClass, string windowTitle)
        {
            lock (Running)
                return Running.FirstOrDefault(p => (windowClass == null || p.WindowClass == windowClass)
                                                   && (windowTitle == null || p.WindowTitle == windowTitle));
        }

        /// <summary>
        /// The region holding all of [address, address + count), and the index of address in it;
        /// null when any byte of that range is unmapped or the process has exited.
        /// </summary>
        internal byte[] Find(long address, long count, out int index)
        {
            index = 0;
            if (HasExited)
                return null;
            lock (_regions)
            {
                foreach (var region in _regions)
                {
                    if (address >= region.Key && address + count <= region.Key + region.Value.Length)
                    {
                        index = (int)(address - region.Key);
                        return region.Value;
                    }
                }
            }
            return null;
        }
    }
}
