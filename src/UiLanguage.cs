/*
 * Lists the selectable interface languages, one member per language.
 */
using Microsoft.Win32;
namespace MyMultiTool;
internal enum UiLanguage{Bulgarian,English,Russian,German,French,Italian,Spanish,Polish,Romanian,Dutch,Greek,Swedish,Turkish,Japanese,SimplifiedChinese,Arabic,Hebrew}
