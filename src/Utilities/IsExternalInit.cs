// Lets the compiler emit init accessors on net48, which lacks this marker type.
namespace System.Runtime.CompilerServices { internal static class IsExternalInit { } }
