/*
 * Base of the emulator hosts: the memory of the emulator's process, read through the ProcessAttacher
 * it wraps (Inner). Each host attaches to its emulator in TryAttach, locates the guest memory there
 * and names its emulator. A host made in place of an earlier one lets that one's process go.
 */
using App.Controls;

namespace Native
{
    public abstract class HostEmulator : RemoteMemoryWrapper<ProcessAttacher>, IProcessSource
    {
        protected HostEmulator() : this(null)
        {
        }

        protected HostEmulator(HostEmulator previous)
        {
            previous?.Reset();
            SetInner(new ProcessAttacher());
        }

        public abstract string EmulatorName { get; }

        public ProcessAttacher GetProcess() => Inner;
    }
}
