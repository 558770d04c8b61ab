/*
 * Stand-in for the part of the outside library that runs a function the game's runtime exports on
 * the game's side and hands back its return value. The "game" here is this process, whose Mono
 * runtime exports the mono_* functions, so the call runs here, through MonoExports.
 */
using System;
using Lib.Hack.Native.Mono;

namespace Lib.Hack
{
    public static class GameThread
    {
        /// <summary>Runs the exported function with the arguments (numbers, pointers) and gives what it returns.</summary>
        public static IntPtr Call(string function, IntPtr[] arguments) => MonoExports.Call(function, arguments);
    }
}
