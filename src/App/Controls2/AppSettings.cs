/*
 * Settings object holding the interface language key. SetLanguage assigns through
 * NotifyingObject.SetProperty and passes a property-name string.
 */
namespace App.Controls2
{
    using Resources;

    /// <summary>
    /// 設定データ
    /// </summary>
    public class AppSettings : NotifyingObject
    {
        [System.Text.Json.Serialization.JsonInclude]
        private string language = StringTable.GetString83();
        
        public string Language() => language;
        public void SetLanguage(string value) => SetProperty(ref language, value, StringTable.GetString312());
    }
}
