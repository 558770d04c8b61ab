/*
 * The product's hidden string table. Its store is not part of this repository, so each member
 * returns a placeholder made from its own number ("#92" for GetString92), except where the calling
 * code uses the string as a form (a separator, a format string, a member name, ...): there the
 * member returns the plainest value of that form, with a comment naming the caller.
 */
namespace Resources
{
    public static class StringTable
    {
        public static string GetString0() => "#0";
        public static string GetString1() => "#1";
        public static string GetString2() => "#2";
        public static string GetString3() => "#3";
        public static string GetString4() => "#4";
        public static string GetString5() => "#5";
        // LinkLabelBuilder.BuildFromText: a regex whose group 1 is the shown text and group 2 the link target
        public static string GetString6() => @"\[(.+?)\]\((.+?)\)";
        public static string GetString7() => "#7";
        public static string GetString8() => "#8";
        public static string GetString9() => "#9";
        public static string GetString10() => "#10";
        public static string GetString11() => "#11";
        // WinFormsExtensions.CreateButton compares it with the empty default tooltip; Helpers.HexToBytes replaces with it
        public static string GetString12() => "";
        // WinFormsExtensions.OpenLink: the shell verb
        public static string GetString13() => "open";
        public static string GetString14() => "#14";
        public static string GetString15() => "#15";
        // WinFormsExtensions.LoadFromFile/TrySaveToFile: a file-dialog filter for the JSON files written
        public static string GetString16() => "#16 (*.json)|*.json";
        public static string GetString17() => "#17";
        public static string GetString18() => "#18";
        public static string GetString19() => "#19";
        public static string GetString20() => "#20";
        public static string GetString21() => "#21";
        public static string GetString22() => "#22";
        public static string GetString23() => "#23";
        // DisplayMember of combo boxes over ValueItem<T> and FlagItem<T>: their text property
        public static string GetString24() => "Description";
        // ValueMember of combo boxes over ValueItem<T> and FlagItem<T>: their value property
        public static string GetString25() => "Value";
        // WinFormsExtensions.AddComboBoxes: the ComboBox property bound for string lists
        public static string GetString26() => "SelectedItem";
        // WinFormsExtensions.AddComboBoxes: the ComboBox property bound for item lists
        public static string GetString27() => "SelectedValue";
        // SubtitleComboBox.InvokeRefresh: the non-public ComboBox method it calls
        public static string GetString28() => "RefreshItems";
        // ListViewExtensions: a format string with two arguments
        public static string GetString29() => "#29 {0} {1}";
        public static string GetString30() => "#30";
        public static string GetString31() => "#31";
        // AutoSizeLayoutEngine: the LayoutEventArgs.AffectedProperty that a resize raises
        public static string GetString32() => "Bounds";
        public static string GetString33() => "#33";
        public static string GetString34() => "#34";
        // LayoutContainer: a format string with one argument
        public static string GetString35() => "#35 {0}";
        // Helpers.ToFormattedString: an IFormattable format string; FormattedTextBoxBinding shows
        // values by it and reads typed text back through Helpers.ParseHex, so it is hexadecimal
        public static string GetString55() => "X";
        // Helpers.ParseHex: a format string with one argument
        public static string GetString56() => "#56 {0}";
        // Helpers.HexToBytes: the separator removed from hex text, and the pad HexDigitValue reads as 0
        public static string GetString57() => " ";
        // Helpers.BytesToHex: the separator BitConverter.ToString puts between bytes
        public static string GetString58() => "-";
        // Helpers.HexToBytesWildcard: the wildcard pair in hex text
        public static string GetString59() => "**";
        // Helpers.HexToBytesWildcard: hex of PatternSearcher.WildcardByte (42)
        public static string GetString60() => "2A";
        // Helpers.ValidateRange: a format string with two arguments
        public static string GetString61() => "#61 {0} {1}";
        public static string GetString62() => "#62";
        // Helpers.ValidateRange: a format string with two arguments
        public static string GetString63() => "#63 {0} {1}";
        public static string GetString64() => "#64";
        // Helpers.GetTextEncoding: an encoding name the framework has
        public static string GetString65() => "utf-8";
        public static string GetString66() => "#66";
        public static string GetString67() => "#67";
        public static string GetString68() => "#68";
        public static string GetString69() => "#69";
        public static string GetString70() => "#70";
        public static string GetString71() => "#71";
        public static string GetString72() => "#72";
        // StepTimer.ReportElapsed: a format string with two arguments
        public static string GetString73() => "#73 {0} {1}";
        public static string GetString74() => "#74";
        public static string GetString75() => "#75";
        public static string GetString78() => "#78";
        // BaseForm: a culture name (the invariant culture)
        public static string GetString79() => "";
        public static string GetString80() => "#80";
        // BaseForm.AssemblyName: the separator in an assembly's full name
        public static string GetString81() => ",";
        // BaseForm.SettingsFileName: the settings file's suffix
        public static string GetString82() => ".json";
        public static string GetString83() => "#83";
        // MainForm.SetTitle: a format string with three arguments
        public static string GetString84() => "#84 {0} {1}.{2}";
        public static string GetString85() => "#85";
        public static string GetString86() => "#86";
        public static string GetString87() => "#87";
        public static string GetString88() => "#88";
        public static string GetString89() => "#89";
        public static string GetString90() => "#90";
        public static string GetString91() => "#91";
        public static string GetString92() => "#92";
        public static string GetString93() => "#93";
        public static string GetString125() => "#125";
        // MemoryAccessor.WriteString / EncodedStringAccessor.WriteString: the terminator appended before encoding, which Helpers.TrimAtNull cuts at on reading
        public static string GetString155() => "\0";
        public static string GetString159() => "#159";
        public static string GetString194() => "#194";
        // PropertyAccessor / NamedPropertyAccessor: a format string with two arguments
        public static string GetString195() => "#195 {0} {1}";
        public static string GetString196() => "#196";
        public static string GetString197() => "#197";
        public static string GetString198() => "#198";
        public static string GetString199() => "#199";
        // NamedFieldAccessor: a format string with two arguments
        public static string GetString200() => "#200 {0} {1}";
        public static string GetString201() => "#201";
        public static string GetString202() => "#202";
        public static string GetString204() => "#204";
        public static string GetString205() => "#205";
        public static string GetString206() => "#206";
        public static string GetString207() => "#207";
        public static string GetString208() => "#208";
        // BoundObjectComboBox / ArrayComboBinding: ValueMember of combo boxes over ObjectEntry, its value property
        public static string GetString209() => "Value";
        public static string GetString210() => "#210";
        // ValueBinding.BindMember / BindIndexed: a format string with two arguments
        public static string GetString212() => "#212 {0} {1}";
        public static string GetString213() => "#213";
        // ValueBinding.BindMember / BindIndexed: a format string with two arguments
        public static string GetString214() => "#214 {0} {1}";
        public static string GetString215() => "#215";
        public static string GetString216() => "#216";
        public static string GetString217() => "#217";
        public static string GetString218() => "#218";
        public static string GetString219() => "#219";
        public static string GetString220() => "#220";
        public static string GetString221() => "#221";
        public static string GetString222() => "#222";
        public static string GetString223() => "#223";
        public static string GetString224() => "#224";
        public static string GetString225() => "#225";
        public static string GetString227() => "#227";
        // ValueBinding.BindMember / BindIndexed: a format string with three arguments
        public static string GetString228() => "#228 {0} {1} {2}";
        public static string GetString229() => "#229";
        public static string GetString247() => "#247";
        public static string GetString248() => "#248";
        public static string GetString249() => "#249";
        // EnumHelper: a format string with one argument
        public static string GetString250() => "#250 {0}";
        // ResourceDisplayNameAttribute: the static lookup method reflection calls on the given type
        public static string GetString251() => "GetString";
        public static string GetString252() => "#252";
        // PropertyFilter: the interface a comparison filter's property type must have, looked up by name with Type.GetInterface
        public static string GetString253() => "IComparable";
        public static string GetString259() => "#259";
        public static string GetString260() => "#260";
        public static string GetString261() => "#261";
        public static string GetString262() => "#262";
        // GridLayout: a format string with three arguments
        public static string GetString263() => "#263 {0} {1} {2}";
        public static string GetString264() => "#264";
        public static string GetString265() => "#265";
        public static string GetString266() => "#266";
        public static string GetString267() => "#267";
        public static string GetString268() => "#268";
        public static string GetString269() => "#269";
        public static string GetString270() => "#270";
        public static string GetString271() => "#271";
        public static string GetString299() => "#299";
        public static string GetString311() => "#311";
        public static string GetString312() => "#312";
        // ConfigForm.ApplyWindowTitle: a format string with four arguments (name, major, minor, build)
        public static string GetString313() => "#313 {0} {1} {2} {3}";
        // ConfigForm.UpdateCaption: a format string with two arguments (target, status)
        public static string GetString314() => "#314 {0} {1}";
        // ConfigForm.AddButtons: a format string with one argument
        public static string GetString315() => "#315 {0}";
        public static string GetString318() => "#318";
        // NativeObject.WriteBytes: a format string with two arguments
        public static string GetString319() => "#319 {0} {1}";
        // ReferenceMethodAccessor / FieldInfoAccessor: a format string with two arguments
        public static string GetString320() => "#320 {0} {1}";
        // GenericFieldAccessor: a format string with three arguments
        public static string GetString321() => "#321 {0} {1} {2}";
        public static string GetString322() => "#322";
        public static string GetString336() => "#336";
        public static string GetString337() => "#337";
        public static string GetString338() => "#338";
        public static string GetString339() => "#339";
        public static string GetString340() => "#340";
        public static string GetString341() => "#341";
        public static string GetString342() => "#342";
        public static string GetString343() => "#343";
        public static string GetString344() => "#344";
        // DialogBase number dialog: the marker searched for in the text that selects base 16; Convert.ToInt32(text, 16) accepts it as a prefix
        public static string GetString345() => "0x";
        // ChoiceWidget.BuildValue: DataView row-filter text between a text column's name and the chosen value
        public static string GetString356() => " = '";
        // ChoiceWidget.BuildValue: DataView row-filter text after a text column's value (closing quote)
        public static string GetString357() => "'";
        // ChoiceWidget.BuildValue: DataView row-filter text between a text column's name and the chosen value (empty-allowed form)
        public static string GetString358() => " = '";
        // ChoiceWidget.BuildValue: DataView row-filter text after a text column's value (empty-allowed form, closing quote)
        public static string GetString359() => "'";
        // ChoiceWidget.BuildValue: DataView row-filter text between a non-text column's name and the chosen value
        public static string GetString360() => " = ";
        // DataField.BuildRow / LayoutPanel: a format string with one argument
        public static string GetString361() => "#361 {0}";
        public static string GetString362() => "#362";
        public static string GetString363() => "#363";
        public static string GetString364() => "#364";
        public static string GetString365() => "#365";
        // PropertyFilter: a format string with one argument
        public static string GetString366() => "#366 {0}";
        public static string GetString367() => "#367";
        public static string GetString368() => "#368";
        public static string GetString370() => "#370";
        public static string GetString371() => "#371";
        public static string GetString372() => "#372";
        public static string GetString373() => "#373";
        public static string GetString374() => "#374";
        public static string GetString375() => "#375";
        public static string GetString376() => "#376";
        public static string GetString379() => "#379";
        public static string GetString380() => "#380";
        public static string GetString381() => "#381";
        public static string GetString382() => "#382";
        public static string GetString383() => "#383";
        public static string GetString384() => "#384";
        public static string GetString385() => "#385";
        public static string GetString386() => "#386";
        // ClassBinder.BuildClassDescriptor: the nested-type separator of mono_class_from_name, joining Namepath to the class name
        public static string GetString393() => "/";
        // ClassBinder.BuildClassDescriptor: the static field every wrapper keeps its descriptor in, read on the base class
        public static string GetString394() => "Descriptor";
        public static string GetString395() => "#395";
        public static string GetString396() => "#396";
        // ValueBinding.BindMember / BindIndexed: a format string with four arguments
        public static string GetString397() => "#397 {0} {1} {2} {3}";
        public static string GetString398() => "#398";
        public static string GetString399() => "#399";
        public static string GetString405() => "#405";
        public static string GetString406() => "#406";
        public static string GetString407() => "#407";
        public static string GetString408() => "#408";
        public static string GetString409() => "#409";
        public static string GetString410() => "#410";
        public static string GetString411() => "#411";
        public static string GetString412() => "#412";
        public static string GetString413() => "#413";
        // CheckBoxField / CheckBoxBinding: the CheckBox property bound to the settings or model member
        public static string GetString433() => "Checked";
        // TextBoxField / TextBoxBinding: the TextBox property bound to the model member
        public static string GetString434() => "Text";
        // ComboBoxField / ComboBoxBinding: the ComboBox property bound to the model member (the binding's value is the selected index)
        public static string GetString435() => "SelectedIndex";
        public static string GetString445() => "#445";
        public static string GetString446() => "#446";
        public static string GetString447() => "#447";
        // ChoiceListBase.Build: a format string with two arguments
        public static string GetString449() => "#449 {0} {1}";
        // TabPageDialog.CreateControl: a format string with one argument
        public static string GetString450() => "#450 {0}";
        public static string GetString461() => "#461";
    }
}
