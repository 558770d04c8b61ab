/*
 * The product's hidden messages and captions. Their store is not part of this repository, so each
 * member returns its own name as a placeholder.
 */
namespace Accessors
{
    public static class ErrorMessages
    {
        public static string ApplyText() => "ApplyText";
        public static string CancelText() => "CancelText";
        public static string CheckAllText() => "CheckAllText";
        public static string DefaultValue() => "DefaultValue";
        public static string ExecuteText() => "ExecuteText";
        public static string G() => "G";
        public static string GetAltLanguageMenu() => "GetAltLanguageMenu";
        public static string GetCloseMenu() => "GetCloseMenu";
        public static string GetDefaultLanguageMenu() => "GetDefaultLanguageMenu";
        public static string GetFileMenu() => "GetFileMenu";
        public static string GetLanguageMenu() => "GetLanguageMenu";
        public static string GetRestartCaption() => "GetRestartCaption";
        public static string GetRestartMessage() => "GetRestartMessage";
        public static string LoadText() => "LoadText";
        // NumericStepper.Maximum: a format string with one argument
        public static string MaximumFormat() => "MaximumFormat {0}";
        public static string NoInstance() => "NoInstance";
        public static string RestoreCheckedText() => "RestoreCheckedText";
        public static string SaveCheckedText() => "SaveCheckedText";
        public static string SaveText() => "SaveText";
        public static string ToggleSelectedText() => "ToggleSelectedText";
        public static string UncheckAllText() => "UncheckAllText";
        public static string ValueText() => "ValueText";
        public static string aa() => "aa";
    }
}
