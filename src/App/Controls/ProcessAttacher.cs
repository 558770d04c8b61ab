/*
 * Attaches to another program through its window: finds the window by class and/or title, opens
 * its process, and reads and writes that process's memory. It knows the window's thread, whether
 * the process is 32-bit, its main module's base and its window text, tells whether the process
 * still runs, and raises Attached on attaching and Detaching when the process is let go or found
 * gone. ProcessEventHandler is the event type; IProcessSource hands out the attacher a host wraps.
 */
using System;
using System.Text;
using Lib.PInvoke;

namespace App.Controls;

public delegate void ProcessEventHandler(ProcessAttacher process);

public interface IProcessSource
{
	ProcessAttacher GetProcess();
}

public class ProcessAttacher : MemoryAccessor, IMemoryAccessor
{
	// PROCESS_VM_OPERATION | PROCESS_VM_READ | PROCESS_VM_WRITE | PROCESS_QUERY_INFORMATION
	private const uint ProcessAccess = 0x0008 | 0x0010 | 0x0020 | 0x0400;

	private IntPtr processHandle;

	public event ProcessEventHandler Attached;

	public event ProcessEventHandler Detaching;

	public void AddAttached(ProcessEventHandler handler) => Attached += handler;

	public void AddDetaching(ProcessEventHandler handler) => Detaching += handler;

	public IntPtr WindowHandle { get; private set; }

	public int ProcessId { get; private set; }

	public int ThreadId { get; private set; }

	public bool Is32Bit { get; private set; }

	public IntPtr ModuleHandle { get; private set; }

	public string WindowText
	{
		get
		{
			var text = new StringBuilder(User32.GetWindowTextLength(WindowHandle) + 1);
			User32.GetWindowText(WindowHandle, text, text.Capacity);
			return text.ToString();
		}
	}

	public bool IsProcessRunning => processHandle != IntPtr.Zero && Kernel32.GetExitCodeProcess(processHandle, out uint code) && code == Kernel32.STILL_ACTIVE;

	/// <summary>Keeps a running attachment, or attaches to the window found by class and/or title.</summary>
	public bool Attach(string windowClass, string windowTitle)
	{
		return EnsureRunning() || AttachToFoundWindow(windowClass, windowTitle);
	}

	/// <summary>Attaches to the process of the window found now, letting go of any earlier one.</summary>
	public bool AttachToFoundWindow(string windowClass, string windowTitle)
	{
		IntPtr window = User32.FindWindow(windowClass, windowTitle);
		if (window == IntPtr.Zero)
		{
			return false;
		}
		int threadId = User32.GetWindowThreadProcessId(window, out int processId);
		IntPtr handle = Kernel32.OpenProcess(ProcessAccess, false, processId);
		if (handle == IntPtr.Zero)
		{
			return false;
		}
		Reset();
		processHandle = handle;
		WindowHandle = window;
		ProcessId = processId;
		ThreadId = threadId;
		Is32Bit = !Environment.Is64BitOperatingSystem || (Kernel32.IsWow64Process(handle, out bool wow64) && wow64);
		var modules = new IntPtr[1];
		ModuleHandle = Kernel32.K32EnumProcessModules(handle, modules, (uint)IntPtr.Size, out _) ? modules[0] : IntPtr.Zero;
		Attached?.Invoke(this);
		return true;
	}

	/// <summary>Whether the attached process still runs; one found gone is let go (Detaching).</summary>
	public bool EnsureRunning()
	{
		if (IsProcessRunning)
		{
			return true;
		}
		Reset();
		return false;
	}

	/// <summary>Lets go of the process, raising Detaching first when one was attached.</summary>
	public override void Reset()
	{
		if (processHandle == IntPtr.Zero)
		{
			return;
		}
		Detaching?.Invoke(this);
		Kernel32.CloseHandle(processHandle);
		processHandle = IntPtr.Zero;
		WindowHandle = IntPtr.Zero;
		ProcessId = ThreadId = 0;
		ModuleHandle = IntPtr.Zero;
	}

	public override int GetPointerSize() => Is32Bit ? 4 : 8;

	public override bool ReadRaw(IntPtr address, ref byte buffer, int count) => Kernel32.ReadProcessMemory(processHandle, address, ref buffer, (IntPtr)count, out _);

	public override bool WriteRaw(IntPtr address, ref byte buffer, int count) => Kernel32.WriteProcessMemory(processHandle, address, ref buffer, (IntPtr)count, out _);
}
