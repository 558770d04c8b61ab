/*
 * The product's hidden messages and captions. Their store is not part of this repository, so each
 * member returns its own name as a placeholder.
 */
namespace Accessors
{
    public static class ErrorMessages
    {
        public static string ApplyText() => "ApplyText";
        public static string B() => "B";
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
        public static string H() => "H";
        public static string I() => "I";
        public static string LoadText() => "LoadText";
        // NumericStepper.Maximum: a format string with one argument
        public static string MaximumFormat() => "MaximumFormat {0}";
        public static string NoInstance() => "NoInstance";
        public static string RestoreCheckedText() => "RestoreCheckedText";
        public static string SaveCheckedText() => "SaveCheckedText";
        public static string SaveText() => "SaveText";
        public static string TargetMissing() => "TargetMissing";
        public static string ToggleSelectedText() => "ToggleSelectedText";
        public static string TooManyEntries() => "TooManyEntries";
        public static string U() => "U";
        public static string UncheckAllText() => "UncheckAllText";
        public static string V() => "V";
        public static string ValueText() => "ValueText";
        public static string W() => "W";
        public static string X() => "X";
        public static string Y() => "Y";
        public static string Z() => "Z";
        public static string aD() => "aD";
        public static string aF() => "aF";
        public static string aa() => "aa";
        public static string ad() => "ad";
        public static string ae() => "ae";
        public static string b() => "b";
        public static string e() => "e";
        public static string f() => "f";
        public static string h() => "h";
        public static string p() => "p";
        public static string q() => "q";
        public static string u() => "u";
        public static string x() => "x";
        public static string y() => "y";
        public static string z() => "z";
    }
}
