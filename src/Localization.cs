using System;
using System.Collections.Generic;
using System.Globalization;

namespace MyMultiTool
{
    /// <summary>
    /// Keeps one translation row per on-screen text, keyed by that text, and the selected language.
    /// Texts without a row pass through unchanged.
    /// </summary>
    internal static class Localization
    {
        /// <summary>
        /// The language starts as Bulgarian, column 0, until SetLanguage or TrySetLanguage runs.
        /// The setter is private, so those two methods are the only writers.
        /// </summary>
        public static UiLanguage CurrentLanguage { get; private set; } = UiLanguage.Bulgarian;

        /// <summary>
        /// Each entry carries its own enum value, so reordering this list does not change which
        /// column Translate reads. Each name is written in its own language and script, for example
        /// "Deutsch".
        /// </summary>
        public static readonly (UiLanguage Language, string Text)[] LanguageMenuItems =
        {
            (UiLanguage.Bulgarian,       "Български"),
            (UiLanguage.English,          "English"),
            (UiLanguage.Russian,          "Русский"),
            (UiLanguage.German,           "Deutsch"),
            (UiLanguage.French,           "Français"),
            (UiLanguage.Italian,          "Italiano"),
            (UiLanguage.Spanish,          "Español"),
            (UiLanguage.Polish,           "Polski"),
            (UiLanguage.Romanian,         "Română"),
            (UiLanguage.Dutch,            "Nederlands"),
            (UiLanguage.Greek,            "Ελληνικά"),
            (UiLanguage.Swedish,          "Svenska"),
            (UiLanguage.Turkish,          "Türkçe"),
            (UiLanguage.Japanese,         "日本語"),
            (UiLanguage.SimplifiedChinese,"简体中文"),
            (UiLanguage.Arabic,           "العربية"),
            (UiLanguage.Hebrew,           "עברית")
        };

        /// <summary>
        /// The table is built once by the static initializer, when the class is first used. An
        /// exception thrown there would surface as TypeInitializationException on every later
        /// access to Localization.
        /// </summary>
        private static readonly Dictionary<string, string[]> Translations = BuildTranslations();

        public static void SetLanguage(UiLanguage language)
        {
            // No check is made here, so any UiLanguage value is stored. A value without a column
            // makes Translate return every key unchanged.
            CurrentLanguage = language;
        }

        /// <summary>
        /// This is the text-based counterpart of SetLanguage; it reports failure through its return
        /// value instead of throwing.
        /// </summary>
        public static bool TrySetLanguage(string value)
        {
            // With ignoreCase, "english" and "ENGLISH" both match UiLanguage.English.
            // Enum.TryParse also accepts numeric text such as "1", and a number with no named
            // member still parses; Translate's range check then returns keys unchanged. Null,
            // empty or unmatched text returns false.
            if (!Enum.TryParse<UiLanguage>(value, true, out UiLanguage language))
                return false;

            // The assignment happens only after a successful parse, so a false return leaves the
            // previous language in place.
            CurrentLanguage = language;
            return true;
        }

        /// <summary>
        /// For a non-null key the result is never null: it is either a non-blank cell or the key
        /// itself.
        /// </summary>
        public static string Translate(string key)
        {
            // The lookup is ordinal, so case and every character count. "Папка" and "папка" are
            // separate rows, as are "Select All" and "Избери всички".
            if (Translations.TryGetValue(key, out string[] values))
            {
                // The cast turns the selected language into a column index. Given the order fixed
                // in Add, Russian must have the value 2 for this to read the Russian column.
                int index = (int)CurrentLanguage;
                // The range check keeps an enum value with no column from throwing; such a value
                // can come from a cast or from numeric text. That case, like a null or blank cell,
                // falls through to returning the key.
                if (index >= 0 && index < values.Length && !string.IsNullOrWhiteSpace(values[index]))
                    return values[index];
            }

            // The fallback is the key text itself, so a text without a row shows the caller's
            // literal. That is Bulgarian for keys written in Bulgarian and English for keys such
            // as "Created". A null key never reaches this line, because Dictionary.TryGetValue
            // throws ArgumentNullException first.
            return key;
        }

        /// <summary>
        /// All columns of a row must use the same placeholder indices. A translation that asks for
        /// {2} when callers pass two arguments throws only while that language is selected.
        /// </summary>
        public static string Format(string key, params object[] args)
        {
            // Numbers are formatted by CurrentCulture, not by CurrentLanguage. With "{0:F2}" and
            // 3.14159 the result is "3.14" under en-US and "3,14" under de-DE, whichever UI
            // language is chosen. When the key has no row, the key itself becomes the template and
            // its braces are parsed too. A placeholder index at or beyond args.Length, or an
            // unbalanced brace, throws FormatException.
            return string.Format(CultureInfo.CurrentCulture, Translate(key), args);
        }

        /// <summary>
        /// Each Add call is one row: the key first, then the 17 columns. Rows may come in any
        /// order, and a repeated key keeps the last row.
        /// </summary>
        private static Dictionary<string, string[]> BuildTranslations()
        {
            // Ordinal comparison matches exact characters with no culture rules, so which row a
            // key finds does not depend on the user's locale.
            var d = new Dictionary<string, string[]>(StringComparer.Ordinal);

            // The parameter order fixes each language's column: bg 0, en 1, ru 2, de 3, fr 4, it
            // 5, es 6, pl 7, ro 8, nl 9, el 10, sv 11, tr 12, ja 13, zh 14, ar 15, he 16.
            // Translate uses the numeric value of UiLanguage as the index, so each enum member's
            // value has to equal its position here. A language added to the enum needs a parameter
            // at that position and a new argument in every Add call. The compiler enforces the
            // argument count, but not which text goes into which slot.
            void Add(string key, string bg, string en, string ru, string de, string fr, string it, string es,
                     string pl, string ro, string nl, string el, string sv, string tr, string ja,
                     string zh, string ar, string he)
            {
                // Each key gets its own 17-element array in parameter order. The key is not one of
                // the columns, so a row whose translation equals the key still needs that text
                // written out.
                d[key] = new[] { bg, en, ru, de, fr, it, es, pl, ro, nl, el, sv, tr, ja, zh, ar, he };
            }

            // Every column equals the key, so this row gives the same result as having no row. It
            // still needs all 17 arguments to compile.
            Add("Mini Multi-Tool v3.00",
                "Mini Multi-Tool v3.00",
                "Mini Multi-Tool v3.00",
                "Mini Multi-Tool v3.00",
                "Mini Multi-Tool v3.00",
                "Mini Multi-Tool v3.00",
                "Mini Multi-Tool v3.00",
                "Mini Multi-Tool v3.00",
                "Mini Multi-Tool v3.00",
                "Mini Multi-Tool v3.00",
                "Mini Multi-Tool v3.00",
                "Mini Multi-Tool v3.00",
                "Mini Multi-Tool v3.00",
                "Mini Multi-Tool v3.00",
                "Mini Multi-Tool v3.00",
                "Mini Multi-Tool v3.00",
                "Mini Multi-Tool v3.00",
                "Mini Multi-Tool v3.00");


            // From here on most keys are the Bulgarian screen text, so the Bulgarian column
            // repeats the key.
            Add("Настройки",
                "Настройки",
                "Settings",
                "Настройки",
                "Einstellungen",
                "Paramètres",
                "Impostazioni",
                "Configuración",
                "Ustawienia",
                "Setări",
                "Instellingen",
                "Ρυθμίσεις",
                "Inställningar",
                "Ayarlar",
                "設定",
                "设置",
                "الإعدادات",
                "הגדרות");

            Add("File Transfer",
                "File Transfer",
                "File Transfer",
                "Передача файлов",
                "Dateiübertragung",
                "Transfert de fichiers",
                "Trasferimento file",
                "Transferencia de archivos",
                "Transfer plików",
                "Transfer fișiere",
                "Bestandsoverdracht",
                "Μεταφορά αρχείων",
                "Filöverföring",
                "Dosya Aktarımı",
                "ファイル転送",
                "文件传输",
                "نقل الملفات",
                "העברת קבצים");

            Add("Custom File Date",
                "Custom File Date",
                "Custom File Date",
                "Дата файла",
                "Benutzerdefiniertes Dateidatum",
                "Date de fichier personnalisée",
                "Data file personalizzata",
                "Fecha personalizada de archivo",
                "Niestandardowa data pliku",
                "Dată fișier personalizată",
                "Aangepaste bestandsdatum",
                "Προσαρμοσμένη ημερομηνία αρχείου",
                "Anpassat fildatum",
                "Özel Dosya Tarihi",
                "カスタムファイル日付",
                "自定义文件日期",
                "تاريخ ملف مخصص",
                "תאריך קובץ מותאם");

            Add("Език",
                "Език",
                "Language",
                "Язык",
                "Sprache",
                "Langue",
                "Lingua",
                "Idioma",
                "Język",
                "Limbă",
                "Taal",
                "Γλώσσα",
                "Språk",
                "Dil",
                "言語",
                "语言",
                "اللغة",
                "שפה");
            // Several columns repeat "Info", but each must still be filled. A null or blank cell
            // would fall back to the Bulgarian key, not to the English text.
            Add("Инфо",
                "Инфо",
                "Info",
                "Инфо",
                "Info",
                "Infos",
                "Info",
                "Info",
                "Info",
                "Info",
                "Info",
                "Πληροφορίες",
                "Info",
                "Bilgi",
                "情報",
                "信息",
                "معلومات",
                "מידע");
            Add("Относно",
                "Относно",
                "About",
                "О программе",
                "Über",
                "À propos",
                "Informazioni",
                "Acerca de",
                "O programie",
                "Despre",
                "Over",
                "Σχετικά",
                "Om",
                "Hakkında",
                "バージョン情報",
                "关于",
                "حول",
                "אודות");
            Add("Промени",
                "Промени",
                "Changes",
                "Изменения",
                "Änderungen",
                "Modifications",
                "Modifiche",
                "Cambios",
                "Zmiany",
                "Modificări",
                "Wijzigingen",
                "Αλλαγές",
                "Ändringar",
                "Değişiklikler",
                "変更",
                "更改",
                "تغييرات",
                "שינויים");
            Add("Избери",
                "Избери",
                "Select",
                "Выбрать",
                "Auswählen",
                "Sélectionner",
                "Seleziona",
                "Seleccionar",
                "Wybierz",
                "Selectează",
                "Selecteren",
                "Επιλογή",
                "Välj",
                "Seç",
                "選択",
                "选择",
                "اختر",
                "בחר");
            Add("Не променяй",
                "Не променяй",
                "Do Not Change",
                "Не изменять",
                "Nicht ändern",
                "Ne pas modifier",
                "Non modificare",
                "No cambiar",
                "Nie zmieniaj",
                "Nu modifica",
                "Niet wijzigen",
                "Να μην αλλάζει",
                "Ändra inte",
                "Değiştirme",
                "変更しない",
                "不更改",
                "عدم التغيير",
                "אל תשנה");
            Add("Запази",
                "Запази",
                "Save",
                "Сохранить",
                "Speichern",
                "Enregistrer",
                "Salva",
                "Guardar",
                "Zapisz",
                "Salvează",
                "Opslaan",
                "Αποθήκευση",
                "Spara",
                "Kaydet",
                "保存",
                "保存",
                "حفظ",
                "שמור");
            Add("Не помни дата/час",
                "Не помни дата/час",
                "Do Not Remember Date/Time",
                "Не запоминать дату/время",
                "Datum/Uhrzeit nicht merken",
                "Ne pas mémoriser date/heure",
                "Non ricordare data/ora",
                "No recordar fecha/hora",
                "Nie pamiętaj daty/godziny",
                "Nu memora data/ora",
                "Datum/tijd niet onthouden",
                "Να μη θυμάται ημερομηνία/ώρα",
                "Kom inte ihåg datum/tid",
                "Tarih/Saati Hatırlama",
                "日時を記憶しない",
                "不记住日期/时间",
                "عدم تذكر التاريخ/الوقت",
                "אל תזכור תאריך/שעה");

            Add("Запази дата/час",
                "Запази дата/час",
                "Remember Date/Time",
                "Запомнить дату/время",
                "Datum/Uhrzeit merken",
                "Mémoriser date/heure",
                "Ricorda data/ora",
                "Recordar fecha/hora",
                "Pamiętaj datę/godzinę",
                "Memorează data/ora",
                "Datum/tijd onthouden",
                "Απομνημόνευση ημερομηνίας/ώρας",
                "Kom ihåg datum/tid",
                "Tarih/Saati Hatırla",
                "日時を記憶",
                "记住日期/时间",
                "تذكر التاريخ/الوقت",
                "זכור תאריך/שעה");

            // The key is English here, so the Bulgarian column holds a translation instead of
            // repeating the key. Callers must pass "Created", not "Създаден".
            Add("Created",
                "Създаден",
                "Created",
                "Создан",
                "Erstellt",
                "Créé",
                "Creato",
                "Creado",
                "Utworzono",
                "Creat",
                "Gemaakt",
                "Δημιουργήθηκε",
                "Skapad",
                "Oluşturuldu",
                "作成日",
                "创建时间",
                "تم الإنشاء",
                "נוצר");

            Add("Modified",
                "Променен",
                "Modified",
                "Изменён",
                "Geändert",
                "Modifié",
                "Modificato",
                "Modificado",
                "Zmodyfikowano",
                "Modificat",
                "Gewijzigd",
                "Τροποποιήθηκε",
                "Ändrad",
                "Değiştirildi",
                "更新日",
                "修改时间",
                "تم التعديل",
                "שונה");

            Add("Accessed",
                "Достъпен",
                "Accessed",
                "Доступ",
                "Zugriff",
                "Accès",
                "Accesso",
                "Accedido",
                "Dostęp",
                "Accesat",
                "Geraadpleegd",
                "Πρόσβαση",
                "Åtkomst",
                "Erişildi",
                "アクセス日",
                "访问时间",
                "تم الوصول",
                "נגיש");

            Add("Папка",
                "Папка",
                "Folder",
                "Папка",
                "Ordner",
                "Dossier",
                "Cartella",
                "Carpeta",
                "Folder",
                "Folder",
                "Map",
                "Φάκελος",
                "Mapp",
                "Klasör",
                "フォルダー",
                "文件夹",
                "مجلد",
                "תיקייה");
            Add("Подпапки",
                "Подпапки",
                "Subfolders",
                "Подпапки",
                "Unterordner",
                "Sous-dossiers",
                "Sottocartelle",
                "Subcarpetas",
                "Podfoldery",
                "Subfoldere",
                "Submappen",
                "Υποφάκελοι",
                "Undermappar",
                "Alt klasörler",
                "サブフォルダー",
                "子文件夹",
                "مجلدات فرعية",
                "תתי-תיקיות");
            Add("Файлове",
                "Файлове",
                "Files",
                "Файлы",
                "Dateien",
                "Fichiers",
                "File",
                "Archivos",
                "Pliki",
                "Fișiere",
                "Bestanden",
                "Αρχεία",
                "Filer",
                "Dosyalar",
                "ファイル",
                "文件",
                "ملفات",
                "קבצים");

            // The key differs from every column, including the Bulgarian one. Only the exact key
            // text finds this row.
            Add("EXIF (JPEG DateTaken)",
                "EXIF (JPEG Дата)",
                "EXIF (JPEG Date Taken)",
                "EXIF (JPEG Дата)",
                "EXIF (JPEG-Aufnahmedatum)",
                "EXIF (date JPEG)",
                "EXIF (data JPEG)",
                "EXIF (fecha JPEG)",
                "EXIF (data JPEG)",
                "EXIF (data JPEG)",
                "EXIF (JPEG-datum)",
                "EXIF (ημερομηνία JPEG)",
                "EXIF (JPEG-datum)",
                "EXIF (JPEG tarihi)",
                "EXIF (JPEG 撮影日)",
                "EXIF (JPEG 日期)",
                "EXIF (تاريخ JPEG)",
                "EXIF (תאריך JPEG)");

            // The one-line rows follow the same 17-column order as the multi-line ones.
            Add("Ден", "Ден", "Day", "День", "Tag", "Jour", "Giorno", "Día", "Dzień", "Zi", "Dag", "Ημέρα", "Dag", "Gün", "日", "日", "يوم", "יום");
            Add("Месец", "Месец", "Month", "Месяц", "Monat", "Mois", "Mese", "Mes", "Miesiąc", "Lună", "Maand", "Μήνας", "Månad", "Ay", "月", "月", "شهر", "חודש");
            Add("Година", "Година", "Year", "Год", "Jahr", "Année", "Anno", "Año", "Rok", "An", "Jaar", "Έτος", "År", "Yıl", "年", "年", "سنة", "שנה");
            Add("Час", "Час", "Hour", "Час", "Stunde", "Heure", "Ora", "Hora", "Godzina", "Oră", "Uur", "Ώρα", "Timme", "Saat", "時", "时", "ساعة", "שעה");
            Add("Минути", "Минути", "Minutes", "Минуты", "Minuten", "Minutes", "Minuti", "Minutos", "Minuty", "Minute", "Minuten", "Λεπτά", "Minuter", "Dakika", "分", "分", "دقائق", "דקות");
            Add("Секунди", "Секунди", "Seconds", "Секунды", "Sekunden", "Secondes", "Secondi", "Segundos", "Sekundy", "Secunde", "Seconden", "Δευτερόλεπτα", "Sekunder", "Saniye", "秒", "秒", "ثوان", "שניות");

            Add("Пример: mp3",
                "Пример: mp3",
                "Example: mp3",
                "Пример: mp3",
                "Beispiel: mp3",
                "Exemple : mp3",
                "Esempio: mp3",
                "Ejemplo: mp3",
                "Przykład: mp3",
                "Exemplu: mp3",
                "Voorbeeld: mp3",
                "Παράδειγμα: mp3",
                "Exempel: mp3",
                "Örnek: mp3",
                "例: mp3",
                "示例: mp3",
                "مثال: mp3",
                "דוגמה: mp3");

            Add("Добавено",
                "Добавено",
                "Added",
                "Добавлено",
                "Hinzugefügt",
                "Ajouté",
                "Aggiunto",
                "Añadido",
                "Dodano",
                "Adăugat",
                "Toegevoegd",
                "Προστέθηκε",
                "Tillagd",
                "Eklendi",
                "追加済み",
                "已添加",
                "تمت الإضافة",
                "נוסף");

            Add("Включено",
                "Включено",
                "Enabled",
                "Включено",
                "Aktiviert",
                "Activé",
                "Attivato",
                "Activado",
                "Włączone",
                "Activat",
                "Ingeschakeld",
                "Ενεργό",
                "Aktiverat",
                "Açık",
                "有効",
                "启用",
                "مفعل",
                "מופעל");

            Add("Изключено",
                "Изключено",
                "Disabled",
                "Выключено",
                "Deaktiviert",
                "Désactivé",
                "Disattivato",
                "Desactivado",
                "Wyłączone",
                "Dezactivat",
                "Uitgeschakeld",
                "Απενεργοποιημένο",
                "Inaktiverat",
                "Kapalı",
                "無効",
                "禁用",
                "معطل",
                "מושבת");

            Add("Нулиране",
                "Нулиране",
                "Reset",
                "Сброс",
                "Zurücksetzen",
                "Réinitialiser",
                "Reimposta",
                "Restablecer",
                "Resetuj",
                "Resetare",
                "Resetten",
                "Επαναφορά",
                "Återställ",
                "Sıfırla",
                "リセット",
                "重置",
                "إعادة تعيين",
                "איפוס");

            Add("Предупреждение при Изход",
                "Предупреждение при Изход",
                "Warn On Exit",
                "Предупреждение при выходе",
                "Warnung beim Beenden",
                "Avertir à la fermeture",
                "Avviso in uscita",
                "Advertir al salir",
                "Ostrzeżenie przy wyjściu",
                "Avertizare la ieșire",
                "Waarschuwing bij afsluiten",
                "Προειδοποίηση κατά την έξοδο",
                "Varning vid avslut",
                "Çıkışta Uyar",
                "終了時に警告",
                "退出时警告",
                "تحذير عند الخروج",
                "התרע ביציאה");

            Add("Минимизирай в Системен трей",
                "Минимизирай в Системен трей",
                "Minimize To Tray",
                "Свернуть в трей",
                "In Infobereich minimieren",
                "Réduire dans la zone de notification",
                "Riduci nell'area di notifica",
                "Minimizar a la bandeja",
                "Minimalizuj do zasobnika",
                "Minimizează în tray",
                "Minimaliseren naar systeemvak",
                "Ελαχιστοποίηση στο tray",
                "Minimera till meddelandefältet",
                "Tepsiye Küçült",
                "トレイに最小化",
                "最小化到托盘",
                "تصغير إلى شريط النظام",
                "מזער למגש המערכת");

            Add("Стартирай Clipboard",
                "Стартирай Clipboard",
                "Start Clipboard",
                "Запустить Clipboard",
                "Clipboard starten",
                "Démarrer le presse-papiers",
                "Avvia Clipboard",
                "Iniciar portapapeles",
                "Uruchom schowek",
                "Pornește Clipboard",
                "Clipboard starten",
                "Εκκίνηση Clipboard",
                "Starta urklipp",
                "Clipboard'u Başlat",
                "クリップボード開始",
                "启动剪贴板",
                "ابدأ الحافظة",
                "הפעל לוח");

            Add("Двоен-клик за отваряне",
                "Двоен-клик за отваряне",
                "Double-Click To Open",
                "Двойной клик для открытия",
                "Doppelklick zum Öffnen",
                "Double-clic pour ouvrir",
                "Doppio clic per aprire",
                "Doble clic para abrir",
                "Podwójne kliknięcie otwiera",
                "Dublu clic pentru deschidere",
                "Dubbelklik om te openen",
                "Διπλό κλικ για άνοιγμα",
                "Dubbelklick för att öppna",
                "Açmak için çift tık",
                "ダブルクリックで開く",
                "双击打开",
                "نقرة مزدوجة للفتح",
                "לחיצה כפולה לפתיחה");

            Add("Стартиране с Windows",
                "Стартиране с Windows",
                "Start With Windows",
                "Запуск с Windows",
                "Mit Windows starten",
                "Démarrer avec Windows",
                "Avvia con Windows",
                "Iniciar con Windows",
                "Uruchamiaj z Windows",
                "Pornește cu Windows",
                "Starten met Windows",
                "Εκκίνηση με τα Windows",
                "Starta med Windows",
                "Windows ile başlat",
                "Windows と一緒に起動",
                "随 Windows 启动",
                "ابدأ مع ويندوز",
                "הפעל עם Windows");

            Add("Старт", "Старт", "Start", "Старт", "Start", "Démarrer", "Avvia", "Iniciar", "Start", "Start", "Start", "Έναρξη", "Start", "Başlat", "開始", "开始", "بدء", "התחל");
            Add("Пауза", "Пауза", "Pause", "Пауза", "Pause", "Pause", "Pausa", "Pausa", "Pauza", "Pauză", "Pauze", "Παύση", "Paus", "Duraklat", "一時停止", "暂停", "إيقاف مؤقت", "השהה");
            Add("Стоп", "Стоп", "Stop", "Стоп", "Stopp", "Arrêter", "Stop", "Detener", "Stop", "Stop", "Stop", "Διακοπή", "Stopp", "Durdur", "停止", "停止", "إيقاف", "עצור");
            Add("Изчисти", "Изчисти", "Clear", "Очистить", "Leeren", "Effacer", "Pulisci", "Limpiar", "Wyczyść", "Curăță", "Wissen", "Εκκαθάριση", "Rensa", "Temizle", "クリア", "清除", "مسح", "נקה");
            Add("Затвори", "Затвори", "Close", "Закрыть", "Schließen", "Fermer", "Chiudi", "Cerrar", "Zamknij", "Închide", "Sluiten", "Κλείσιμο", "Stäng", "Kapat", "閉じる", "关闭", "إغلاق", "סגור");
            Add("Качване", "Качване", "Upload", "Загрузка", "Hochladen", "Téléverser", "Carica", "Subir", "Prześlij", "Încărcare", "Uploaden", "Μεταφόρτωση", "Ladda upp", "Yükle", "アップロード", "上传", "رفع", "העלה");
            Add("Продължи", "Продължи", "Continue", "Продолжить", "Fortsetzen", "Continuer", "Continua", "Continuar", "Kontynuuj", "Continuă", "Doorgaan", "Συνέχεια", "Fortsätt", "Devam Et", "続行", "继续", "متابعة", "המשך");
            Add("Отначало", "Отначало", "Restart", "Сначала", "Neu starten", "Recommencer", "Ricomincia", "Reiniciar", "Od początku", "De la început", "Opnieuw", "Από την αρχή", "Starta om", "Baştan", "最初から", "重新开始", "ابدأ من جديد", "התחל מחדש");
            Add("Пропусни", "Пропусни", "Skip", "Пропустить", "Überspringen", "Ignorer", "Salta", "Omitir", "Pomiń", "Omite", "Overslaan", "Παράλειψη", "Hoppa över", "Atla", "スキップ", "跳过", "تخطي", "דלג");
            Add("Същите дата/час",
                "Същите дата/час",
                "Same Date/Time",
                "Та же дата/время",
                "Gleiches Datum/Uhrzeit",
                "Même date/heure",
                "Stessa data/ora",
                "Misma fecha/hora",
                "Ta sama data/godzina",
                "Aceeași dată/oră",
                "Zelfde datum/tijd",
                "Ίδια ημερομηνία/ώρα",
                "Samma datum/tid",
                "Aynı Tarih/Saat",
                "同じ日時",
                "相同日期/时间",
                "نفس التاريخ/الوقت",
                "אותו תאריך/שעה");

            Add("Покажи", "Покажи", "Show", "Показать", "Anzeigen", "Afficher", "Mostra", "Mostrar", "Pokaż", "Arată", "Tonen", "Εμφάνιση", "Visa", "Göster", "表示", "显示", "إظهار", "הצג");
            Add("Изход", "Изход", "Exit", "Выход", "Beenden", "Quitter", "Esci", "Salir", "Wyjście", "Ieșire", "Afsluiten", "Έξοδος", "Avsluta", "Çıkış", "終了", "退出", "خروج", "יציאה");

            Add("Mini Explorer", "Mini Explorer", "Mini Explorer", "Mini Explorer", "Mini Explorer", "Mini Explorer", "Mini Explorer", "Mini Explorer", "Mini Explorer", "Mini Explorer", "Mini Explorer", "Mini Explorer", "Mini Explorer", "Mini Explorer", "Mini Explorer", "Mini Explorer", "Mini Explorer", "Mini Explorer");
            Add("Clipboard", "Clipboard", "Clipboard", "Clipboard", "Clipboard", "Presse-papiers", "Clipboard", "Portapapeles", "Schowek", "Clipboard", "Klembord", "Πρόχειρο", "Urklipp", "Pano", "クリップボード", "剪贴板", "الحافظة", "לוח");
            // The text is the same in every column, as in the version row.
            Add("FPS", "FPS", "FPS", "FPS", "FPS", "FPS", "FPS", "FPS", "FPS", "FPS", "FPS", "FPS", "FPS", "FPS", "FPS", "FPS", "FPS", "FPS");
            Add("Време", "Време", "Time", "Время", "Zeit", "Temps", "Tempo", "Tiempo", "Czas", "Timp", "Tijd", "Χρόνος", "Tid", "Zaman", "時間", "时间", "الوقت", "זמן");
            Add("Текст", "Текст", "Text", "Текст", "Text", "Texte", "Testo", "Texto", "Tekst", "Text", "Tekst", "Κείμενο", "Text", "Metin", "テキスト", "文本", "نص", "טקסט");
            Add("GPU", "GPU", "GPU", "GPU", "GPU", "GPU", "GPU", "GPU", "GPU", "GPU", "GPU", "GPU", "GPU", "GPU", "GPU", "GPU", "GPU", "GPU");
            Add("Internet", "Internet", "Internet", "Интернет", "Internet", "Internet", "Internet", "Internet", "Internet", "Internet", "Internet", "Internet", "Internet", "Internet", "インターネット", "网络", "الإنترنت", "אינטרנט");
            Add("Данни", "Данни", "Data", "Данные", "Daten", "Données", "Dati", "Datos", "Dane", "Date", "Gegevens", "Δεδομένα", "Data", "Veri", "データ", "数据", "البيانات", "נתונים");
            Add("Мерки", "Мерки", "Units", "Меры", "Einheiten", "Unités", "Unità", "Medidas", "Jednostki", "Unități", "Eenheden", "Μονάδες", "Enheter", "Birimler", "単位", "单位", "الوحدات", "יחידות");
            Add("Проценти", "Проценти", "Percentages", "Проценты", "Prozente", "Pourcentages", "Percentuali", "Porcentajes", "Procenty", "Procente", "Percentages", "Ποσοστά", "Procent", "Yüzdeler", "パーセント", "百分比", "النسب المئوية", "אחוזים");

            Add("Clipboard лог (текст):", "Clipboard лог (текст):", "Clipboard Log (Text):", "Clipboard лог (текст):", "Clipboard-Protokoll (Text):", "Journal du presse-papiers (texte) :", "Log Clipboard (testo):", "Registro del portapapeles (texto):", "Dziennik schowka (tekst):", "Jurnal Clipboard (text):", "Clipboard-log (tekst):", "Αρχείο Clipboard (κείμενο):", "Urklippslogg (text):", "Pano günlüğü (metin):", "Clipboard ログ (テキスト):", "剪贴板日志（文本）：", "سجل الحافظة (نص):", "יומן לוח (טקסט):");
            // This text has no placeholder, so it reads the same through Translate or through
            // Format with no arguments. The "{0}" row below is a separate key.
            Add("Файл: --", "Файл: --", "File: --", "Файл: --", "Datei: --", "Fichier : --", "File: --", "Archivo: --", "Plik: --", "Fișier: --", "Bestand: --", "Αρχείο: --", "Fil: --", "Dosya: --", "ファイル: --", "文件: --", "الملف: --", "קובץ: --");
            // Format fills {0}. Translate on this key returns the template with the braces still
            // in it.
            Add("Файл: {0}", "Файл: {0}", "File: {0}", "Файл: {0}", "Datei: {0}", "Fichier : {0}", "File: {0}", "Archivo: {0}", "Plik: {0}", "Fișier: {0}", "Bestand: {0}", "Αρχείο: {0}", "Fil: {0}", "Dosya: {0}", "ファイル: {0}", "文件: {0}", "الملف: {0}", "קובץ: {0}");
            Add("Статус: Включено", "Статус: Включено", "Status: Enabled", "Статус: Включено", "Status: Aktiviert", "Statut : activé", "Stato: attivo", "Estado: activado", "Status: włączone", "Stare: activat", "Status: ingeschakeld", "Κατάσταση: ενεργό", "Status: aktiverat", "Durum: açık", "状態: 有効", "状态：已启用", "الحالة: مفعل", "סטטוס: מופעל");
            Add("Статус: Изключено", "Статус: Изключено", "Status: Disabled", "Статус: Выключено", "Status: Deaktiviert", "Statut : désactivé", "Stato: disattivato", "Estado: desactivado", "Status: wyłączone", "Stare: dezactivat", "Status: uitgeschakeld", "Κατάσταση: απενεργοποιημένο", "Status: inaktiverat", "Durum: kapalı", "状態: 無効", "状态：已禁用", "الحالة: معطل", "סטטוס: מושבת");
            Add("Времетраене:", "Времетраене:", "Duration:", "Длительность:", "Dauer:", "Durée :", "Durata:", "Duración:", "Czas trwania:", "Durată:", "Duur:", "Διάρκεια:", "Varaktighet:", "Süre:", "長さ:", "时长：", "المدة:", "משך:");
            Add("От FPS:", "От FPS:", "From FPS:", "Из FPS:", "Von FPS:", "Depuis FPS :", "Da FPS:", "De FPS:", "Z FPS:", "Din FPS:", "Van FPS:", "Από FPS:", "Från FPS:", "FPS'den:", "開始 FPS:", "从 FPS：", "من FPS:", "מ-FPS:");
            Add("Към FPS:", "Към FPS:", "To FPS:", "В FPS:", "Zu FPS:", "Vers FPS :", "A FPS:", "A FPS:", "Na FPS:", "La FPS:", "Naar FPS:", "Σε FPS:", "Till FPS:", "FPS'ye:", "終了 FPS:", "到 FPS：", "إلى FPS:", "ל-FPS:");
            Add("КОНВЕРТИРАЙ", "КОНВЕРТИРАЙ", "CONVERT", "КОНВЕРТИРОВАТЬ", "UMWANDELN", "CONVERTIR", "CONVERTI", "CONVERTIR", "KONWERTUJ", "CONVERTEȘTE", "CONVERTEER", "ΜΕΤΑΤΡΟΠΗ", "KONVERTERA", "DÖNÜŞTÜR", "変換", "转换", "تحويل", "המר");
            // This is a fixed placeholder text with no argument. The "{0}" row that follows
            // carries the computed value.
            Add("Ново време: --:--:--", "Ново време: --:--:--", "New Time: --:--:--", "Новое время: --:--:--", "Neue Zeit: --:--:--", "Nouveau temps : --:--:--", "Nuovo tempo: --:--:--", "Nuevo tiempo: --:--:--", "Nowy czas: --:--:--", "Timp nou: --:--:--", "Nieuwe tijd: --:--:--", "Νέος χρόνος: --:--:--", "Ny tid: --:--:--", "Yeni süre: --:--:--", "新しい時間: --:--:--", "新时间：--:--:--", "الوقت الجديد: --:--:--", "זמן חדש: --:--:--");
            Add("Ново време: {0}", "Ново време: {0}", "New Time: {0}", "Новое время: {0}", "Neue Zeit: {0}", "Nouveau temps : {0}", "Nuovo tempo: {0}", "Nuevo tiempo: {0}", "Nowy czas: {0}", "Timp nou: {0}", "Nieuwe tijd: {0}", "Νέος χρόνος: {0}", "Ny tid: {0}", "Yeni süre: {0}", "新しい時間: {0}", "新时间：{0}", "الوقت الجديد: {0}", "זמן חדש: {0}");
            // The two samples name the same span: 60.5 minutes is 60 minutes 30 seconds, written
            // 60:30.
            Add("Минути (напр. 60.5 или 60:30):", "Минути (напр. 60.5 или 60:30):", "Minutes (e.g. 60.5 or 60:30):", "Минуты (напр. 60.5 или 60:30):", "Minuten (z.B. 60.5 oder 60:30):", "Minutes (ex. 60.5 ou 60:30) :", "Minuti (es. 60.5 o 60:30):", "Minutos (ej. 60.5 o 60:30):", "Minuty (np. 60.5 lub 60:30):", "Minute (ex. 60.5 sau 60:30):", "Minuten (bijv. 60.5 of 60:30):", "Λεπτά (π.χ. 60.5 ή 60:30):", "Minuter (t.ex. 60.5 eller 60:30):", "Dakika (örn. 60.5 veya 60:30):", "分 (例: 60.5 または 60:30):", "分钟（例如 60.5 或 60:30）：", "دقائق (مثال 60.5 أو 60:30):", "דקות (למשל 60.5 או 60:30):");
            Add("ИЗЧИСЛИ ЧАСОВЕ", "ИЗЧИСЛИ ЧАСОВЕ", "CALCULATE HOURS", "ВЫЧИСЛИТЬ ЧАСЫ", "STUNDEN BERECHNEN", "CALCULER LES HEURES", "CALCOLA ORE", "CALCULAR HORAS", "OBLICZ GODZINY", "CALCULEAZĂ ORE", "BEREKEN UREN", "ΥΠΟΛΟΓΙΣΜΟΣ ΩΡΩΝ", "BERÄKNA TIMMAR", "SAAT HESAPLA", "時間を計算", "计算小时", "احسب الساعات", "חשב שעות");
            Add("Резултат: 00:00:00", "Резултат: 00:00:00", "Result: 00:00:00", "Результат: 00:00:00", "Ergebnis: 00:00:00", "Résultat : 00:00:00", "Risultato: 00:00:00", "Resultado: 00:00:00", "Wynik: 00:00:00", "Rezultat: 00:00:00", "Resultaat: 00:00:00", "Αποτέλεσμα: 00:00:00", "Resultat: 00:00:00", "Sonuç: 00:00:00", "結果: 00:00:00", "结果：00:00:00", "النتيجة: 00:00:00", "תוצאה: 00:00:00");
            Add("Калкулатор:", "Калкулатор:", "Calculator:", "Калькулятор:", "Rechner:", "Calculatrice :", "Calcolatrice:", "Calculadora:", "Kalkulator:", "Calculator:", "Rekenmachine:", "Αριθμομηχανή:", "Kalkylator:", "Hesaplayıcı:", "計算機:", "计算器：", "آلة حاسبة:", "מחשבון:");
            Add("Операция: {0}", "Операция: {0}", "Operation: {0}", "Операция: {0}", "Operation: {0}", "Opération : {0}", "Operazione: {0}", "Operación: {0}", "Operacja: {0}", "Operație: {0}", "Bewerking: {0}", "Πράξη: {0}", "Operation: {0}", "İşlem: {0}", "演算: {0}", "运算：{0}", "العملية: {0}", "פעולה: {0}");
            Add("Памет: {0}", "Памет: {0}", "Memory: {0}", "Память: {0}", "Speicher: {0}", "Mémoire : {0}", "Memoria: {0}", "Memoria: {0}", "Pamięć: {0}", "Memorie: {0}", "Geheugen: {0}", "Μνήμη: {0}", "Minne: {0}", "Bellek: {0}", "メモリ: {0}", "内存：{0}", "الذاكرة: {0}", "זיכרון: {0}");
            Add("Грешка!", "Грешка!", "Error!", "Ошибка!", "Fehler!", "Erreur !", "Errore!", "¡Error!", "Błąd!", "Eroare!", "Fout!", "Σφάλμα!", "Fel!", "Hata!", "エラー!", "错误！", "خطأ!", "שגיאה!");
            Add("ГОЛЕМИ", "ГОЛЕМИ", "UPPERCASE", "ЗАГЛАВНЫЕ", "GROSS", "MAJUSCULES", "MAIUSCOLO", "MAYÚSCULAS", "WIELKIE", "MAJUSCULE", "HOOFDLETTERS", "ΚΕΦΑΛΑΙΑ", "VERSALER", "BÜYÜK", "大文字", "大写", "أحرف كبيرة", "אותיות גדולות");
            Add("малки", "малки", "lowercase", "строчные", "klein", "minuscules", "minuscolo", "minúsculas", "małe", "mici", "kleine", "πεζά", "gemener", "küçük", "小文字", "小写", "أحرف صغيرة", "אותיות קטנות");
            Add("Всяка Главна", "Всяка Главна", "Title Case", "Каждое С Заглавной", "Jedes Wort Groß", "Chaque Mot En Majuscule", "Ogni Iniziale Maiuscola", "Cada Palabra Mayúscula", "Każde Wielką", "Fiecare Cu Majusculă", "Elk Woord Hoofdletter", "Κάθε Λέξη Κεφαλαίο", "Varje Ord Stor", "Her Kelime Büyük", "各単語先頭大文字", "每词首字母大写", "كل كلمة بحرف كبير", "כל מילה באות גדולה");
            Add("Изтрий", "Изтрий", "Delete", "Удалить", "Löschen", "Supprimer", "Elimina", "Eliminar", "Usuń", "Șterge", "Verwijderen", "Διαγραφή", "Ta bort", "Sil", "削除", "删除", "حذف", "מחק");
            Add("Постави", "Постави", "Paste", "Вставить", "Einfügen", "Coller", "Incolla", "Pegar", "Wklej", "Lipește", "Plakken", "Επικόλληση", "Klistra in", "Yapıştır", "貼り付け", "粘贴", "لصق", "הדבק");
            Add("Копирай", "Копирай", "Copy", "Копировать", "Kopieren", "Copier", "Copia", "Copiar", "Kopiuj", "Copiază", "Kopiëren", "Αντιγραφή", "Kopiera", "Kopyala", "コピー", "复制", "نسخ", "העתק");
            Add("Копирано!", "Копирано!", "Copied!", "Скопировано!", "Kopiert!", "Copié !", "Copiato!", "¡Copiado!", "Skopiowano!", "Copiat!", "Gekopieerd!", "Αντιγράφηκε!", "Kopierat!", "Kopyalandı!", "コピーしました!", "已复制！", "تم النسخ!", "הועתק!");
            Add("СРАВНИ", "СРАВНИ", "COMPARE", "СРАВНИТЬ", "VERGLEICHEN", "COMPARER", "CONFRONTA", "COMPARAR", "PORÓWNAJ", "COMPARĂ", "VERGELIJK", "ΣΥΓΚΡΙΝΕ", "JÄMFÖR", "KARŞILAŞTIR", "比較", "比较", "قارن", "השווה");
            Add("Разлика: --", "Разлика: --", "Difference: --", "Разница: --", "Unterschied: --", "Différence : --", "Differenza: --", "Diferencia: --", "Różnica: --", "Diferență: --", "Verschil: --", "Διαφορά: --", "Skillnad: --", "Fark: --", "差: --", "差异：--", "الفرق: --", "הפרש: --");
            Add("FPS Карта 1:", "FPS Карта 1:", "FPS Card 1:", "FPS Карта 1:", "FPS Karte 1:", "Carte FPS 1 :", "Scheda FPS 1:", "Tarjeta FPS 1:", "Karta FPS 1:", "Placă FPS 1:", "FPS-kaart 1:", "Κάρτα FPS 1:", "FPS-kort 1:", "FPS Kart 1:", "FPS カード 1:", "FPS 显卡 1：", "بطاقة FPS 1:", "כרטיס FPS 1:");
            Add("FPS Карта 2:", "FPS Карта 2:", "FPS Card 2:", "FPS Карта 2:", "FPS Karte 2:", "Carte FPS 2 :", "Scheda FPS 2:", "Tarjeta FPS 2:", "Karta FPS 2:", "Placă FPS 2:", "FPS-kaart 2:", "Κάρτα FPS 2:", "FPS-kort 2:", "FPS Kart 2:", "FPS カード 2:", "FPS 显卡 2：", "بطاقة FPS 2:", "כרטיס FPS 2:");
            Add("Карта 1", "Карта 1", "Card 1", "Карта 1", "Karte 1", "Carte 1", "Scheda 1", "Tarjeta 1", "Karta 1", "Placa 1", "Kaart 1", "Κάρτα 1", "Kort 1", "Kart 1", "カード 1", "显卡 1", "البطاقة 1", "כרטיס 1");
            Add("Карта 2", "Карта 2", "Card 2", "Карта 2", "Karte 2", "Carte 2", "Scheda 2", "Tarjeta 2", "Karta 2", "Placa 2", "Kaart 2", "Κάρτα 2", "Kort 2", "Kart 2", "カード 2", "显卡 2", "البطاقة 2", "כרטיס 2");
            // {1:F1} rounds to one decimal, so 12.345 becomes "12.3", or "12,3" under a comma
            // culture. The % sign sits outside the braces, so it is literal text. A % inside a
            // format specifier would multiply the number by 100. Callers must pass two arguments:
            // the card label, then the percentage.
            Add("{0} е по-бърза с {1:F1}%", "{0} е по-бърза с {1:F1}%", "{0} is faster by {1:F1}%", "{0} быстрее на {1:F1}%", "{0} ist um {1:F1}% schneller", "{0} est plus rapide de {1:F1}%", "{0} è più veloce del {1:F1}%", "{0} es más rápida por {1:F1}%", "{0} jest szybsza o {1:F1}%", "{0} este mai rapidă cu {1:F1}%", "{0} is {1:F1}% sneller", "{0} είναι ταχύτερη κατά {1:F1}%", "{0} är snabbare med {1:F1}%", "{0} %{1:F1} daha hızlı", "{0} の方が {1:F1}% 高速です", "{0} 快 {1:F1}%", "{0} أسرع بنسبة {1:F1}%", "{0} מהיר יותר ב-{1:F1}%");
            // The "\n" puts {1} on a second line. {0:F1} with 7.26 gives "7.3".
            Add("Разлика: {0:F1} FPS\n{1}", "Разлика: {0:F1} FPS\n{1}", "Difference: {0:F1} FPS\n{1}", "Разница: {0:F1} FPS\n{1}", "Unterschied: {0:F1} FPS\n{1}", "Différence : {0:F1} FPS\n{1}", "Differenza: {0:F1} FPS\n{1}", "Diferencia: {0:F1} FPS\n{1}", "Różnica: {0:F1} FPS\n{1}", "Diferență: {0:F1} FPS\n{1}", "Verschil: {0:F1} FPS\n{1}", "Διαφορά: {0:F1} FPS\n{1}", "Skillnad: {0:F1} FPS\n{1}", "Fark: {0:F1} FPS\n{1}", "差: {0:F1} FPS\n{1}", "差异：{0:F1} FPS\n{1}", "الفرق: {0:F1} FPS\n{1}", "הפרש: {0:F1} FPS\n{1}");
            Add("Стойност:", "Стойност:", "Value:", "Значение:", "Wert:", "Valeur :", "Valore:", "Valor:", "Wartość:", "Valoare:", "Waarde:", "Τιμή:", "Värde:", "Değer:", "値:", "数值：", "القيمة:", "ערך:");
            Add("ИЗЧИСЛИ", "ИЗЧИСЛИ", "CALCULATE", "ВЫЧИСЛИТЬ", "BERECHNEN", "CALCULER", "CALCOLA", "CALCULAR", "OBLICZ", "CALCULEAZĂ", "BEREKEN", "ΥΠΟΛΟΓΙΣΕ", "BERÄKNA", "HESAPLA", "計算", "计算", "احسب", "חשב");
            Add("от", "от", "from", "из", "von", "de", "da", "de", "z", "din", "van", "από", "från", "den", "から", "从", "من", "מ");
            Add("в", "в", "to", "в", "in", "à", "in", "a", "do", "în", "naar", "σε", "till", "ile", "へ", "到", "إلى", "ל");
            // English reads "CONVERT" here and in the "КОНВЕРТИРАЙ" row, but the two are separate
            // keys. Which text appears depends on the key the caller passes.
            Add("ПРЕОБРАЗУВАЙ", "ПРЕОБРАЗУВАЙ", "CONVERT", "ПРЕОБРАЗОВАТЬ", "UMRECHNEN", "CONVERTIR", "CONVERTI", "CONVERTIR", "PRZELICZ", "CONVERTEȘTE", "CONVERTEREN", "ΜΕΤΑΤΡΕΨΕ", "KONVERTERA", "DÖNÜŞTÜR", "変換", "转换", "حوّل", "המר");
            Add("В МЕТРИ", "В МЕТРИ", "IN METERS", "В МЕТРЫ", "IN METER", "EN MÈTRES", "IN METRI", "EN METROS", "W METRACH", "ÎN METRI", "IN METERS", "ΣΕ ΜΕΤΡΑ", "I METER", "METRE OLARAK", "メートルで", "换算为米", "بالمتر", "במטרים");
            Add("Резултат: --", "Резултат: --", "Result: --", "Результат: --", "Ergebnis: --", "Résultat : --", "Risultato: --", "Resultado: --", "Wynik: --", "Rezultat: --", "Resultaat: --", "Αποτέλεσμα: --", "Resultat: --", "Sonuç: --", "結果: --", "结果：--", "النتيجة: --", "תוצאה: --");
            Add("Резултат: Невалиден вход!", "Резултат: Невалиден вход!", "Result: Invalid input!", "Результат: Неверный ввод!", "Ergebnis: Ungültige Eingabe!", "Résultat : entrée invalide !", "Risultato: input non valido!", "Resultado: ¡entrada no válida!", "Wynik: nieprawidłowe dane!", "Rezultat: intrare invalidă!", "Resultaat: ongeldige invoer!", "Αποτέλεσμα: μη έγκυρη είσοδος!", "Resultat: ogiltig inmatning!", "Sonuç: geçersiz giriş!", "結果: 無効な入力!", "结果：输入无效！", "النتيجة: إدخال غير صالح!", "תוצאה: קלט לא חוקי!");
            Add("Резултат: {0}", "Резултат: {0}", "Result: {0}", "Результат: {0}", "Ergebnis: {0}", "Résultat : {0}", "Risultato: {0}", "Resultado: {0}", "Wynik: {0}", "Rezultat: {0}", "Resultaat: {0}", "Αποτέλεσμα: {0}", "Resultat: {0}", "Sonuç: {0}", "結果: {0}", "结果：{0}", "النتيجة: {0}", "תוצאה: {0}");
            Add("Резултат: {0} {1}", "Резултат: {0} {1}", "Result: {0} {1}", "Результат: {0} {1}", "Ergebnis: {0} {1}", "Résultat : {0} {1}", "Risultato: {0} {1}", "Resultado: {0} {1}", "Wynik: {0} {1}", "Rezultat: {0} {1}", "Resultaat: {0} {1}", "Αποτέλεσμα: {0} {1}", "Resultat: {0} {1}", "Sonuç: {0} {1}", "結果: {0} {1}", "结果：{0} {1}", "النتيجة: {0} {1}", "תוצאה: {0} {1}");
            // {0:F2} always shows two decimals, so 12.5 becomes "12.50".
            Add("Резултат: {0:F2} процента", "Резултат: {0:F2} процента", "Result: {0:F2} percent", "Результат: {0:F2} процента", "Ergebnis: {0:F2} Prozent", "Résultat : {0:F2} pour cent", "Risultato: {0:F2} percento", "Resultado: {0:F2} por ciento", "Wynik: {0:F2} procent", "Rezultat: {0:F2} procente", "Resultaat: {0:F2} procent", "Αποτέλεσμα: {0:F2} τοις εκατό", "Resultat: {0:F2} procent", "Sonuç: {0:F2} yüzde", "結果: {0:F2}%", "结果：{0:F2}%", "النتيجة: {0:F2}%", "תוצאה: {0:F2}%");
            Add("Резултат: {0:F2} процента ДДС", "Резултат: {0:F2} процента ДДС", "Result: {0:F2} percent VAT", "Результат: {0:F2} процента НДС", "Ergebnis: {0:F2} Prozent MwSt.", "Résultat : {0:F2} pour cent TVA", "Risultato: {0:F2} percento IVA", "Resultado: {0:F2} por ciento IVA", "Wynik: {0:F2} procent VAT", "Rezultat: {0:F2} procente TVA", "Resultaat: {0:F2} procent btw", "Αποτέλεσμα: {0:F2} τοις εκατό ΦΠΑ", "Resultat: {0:F2} procent moms", "Sonuç: {0:F2} KDV yüzdesi", "結果: {0:F2}% 消費税", "结果：{0:F2}% 增值税", "النتيجة: {0:F2}% ضريبة", "תוצאה: {0:F2}% מע״מ");
            Add("Mbps към MB/s", "Mbps към MB/s", "Mbps to MB/s", "Мбит/с в МБ/с", "Mbps zu MB/s", "Mbps vers MB/s", "Mbps in MB/s", "Mbps a MB/s", "Mbps na MB/s", "Mbps în MB/s", "Mbps naar MB/s", "Mbps σε MB/s", "Mbps till MB/s", "Mbps -> MB/s", "Mbps から MB/s", "Mbps 转 MB/s", "Mbps إلى MB/s", "Mbps ל-MB/s");
            Add("MB/s към Mbps", "MB/s към Mbps", "MB/s to Mbps", "МБ/с в Мбит/с", "MB/s zu Mbps", "MB/s vers Mbps", "MB/s in Mbps", "MB/s a Mbps", "MB/s na Mbps", "MB/s în Mbps", "MB/s naar Mbps", "MB/s σε Mbps", "MB/s till Mbps", "MB/s -> Mbps", "MB/s から Mbps", "MB/s 转 Mbps", "MB/s إلى Mbps", "MB/s ל-Mbps");
            Add("Gbps към MB/s", "Gbps към MB/s", "Gbps to MB/s", "Гбит/с в МБ/с", "Gbps zu MB/s", "Gbps vers MB/s", "Gbps in MB/s", "Gbps a MB/s", "Gbps na MB/s", "Gbps în MB/s", "Gbps naar MB/s", "Gbps σε MB/s", "Gbps till MB/s", "Gbps -> MB/s", "Gbps から MB/s", "Gbps 转 MB/s", "Gbps إلى MB/s", "Gbps ל-MB/s");
            Add("Км към мили", "Км към мили", "Km to miles", "Км в мили", "Km zu Meilen", "Km vers miles", "Km in miglia", "Km a millas", "Km na mile", "Km în mile", "Km naar mijlen", "Χλμ σε μίλια", "Km till miles", "Km -> mil", "km から マイル", "千米转英里", "كم إلى ميل", "קמ למייל");
            Add("Мили към км", "Мили към км", "Miles to km", "Мили в км", "Meilen zu km", "Miles vers km", "Miglia in km", "Millas a km", "Mile na km", "Mile în km", "Mijlen naar km", "Μίλια σε χλμ", "Miles till km", "Mil -> km", "マイル から km", "英里转千米", "ميل إلى كم", "מייל לקמ");
            Add("Инчове към сантиметри", "Инчове към сантиметри", "Inches to centimeters", "Дюймы в сантиметры", "Zoll zu Zentimeter", "Pouces vers centimètres", "Pollici in centimetri", "Pulgadas a centímetros", "Cale na centymetry", "Inchi în centimetri", "Inches naar centimeters", "Ίντσες σε εκατοστά", "Tum till centimeter", "İnç -> santimetre", "インチ から センチ", "英寸转厘米", "بوصة إلى سنتيمتر", "אינץ' לסנטימטר");
            Add("Сантиметри към инчове", "Сантиметри към инчове", "Centimeters to inches", "Сантиметры в дюймы", "Zentimeter zu Zoll", "Centimètres vers pouces", "Centimetri in pollici", "Centímetros a pulgadas", "Centymetry na cale", "Centimetri în inchi", "Centimeters naar inches", "Εκατοστά σε ίντσες", "Centimeter till tum", "Santimetre -> inç", "センチ から インチ", "厘米转英寸", "سنتيمتر إلى بوصة", "ס״מ לאינץ'");
            Add("Сантиметри към футове", "Сантиметри към футове", "Centimeters to feet", "Сантиметры в футы", "Zentimeter zu Fuß", "Centimètres vers pieds", "Centimetri in piedi", "Centímetros a pies", "Centymetry na stopy", "Centimetri în picioare", "Centimeters naar feet", "Εκατοστά σε πόδια", "Centimeter till fot", "Santimetre -> fit", "センチ から フィート", "厘米转英尺", "سنتيمتر إلى قدم", "ס״מ לרגל");
            Add("Футове към сантиметри", "Футове към сантиметри", "Feet to centimeters", "Футы в сантиметры", "Fuß zu Zentimeter", "Pieds vers centimètres", "Piedi in centimetri", "Pies a centímetros", "Stopy na centymetry", "Picioare în centimetri", "Feet naar centimeters", "Πόδια σε εκατοστά", "Fot till centimeter", "Fit -> santimetre", "フィート から センチ", "英尺转厘米", "قدم إلى سنتيمتر", "רגל לס״מ");
            Add("Килограми към паундове", "Килограми към паундове", "Kilograms to pounds", "Килограммы в фунты", "Kilogramm zu Pfund", "Kilogrammes vers livres", "Chilogrammi in libbre", "Kilogramos a libras", "Kilogramy na funty", "Kilograme în livre", "Kilogram naar pond", "Κιλά σε λίβρες", "Kilogram till pund", "Kilogram -> pound", "kg から ポンド", "千克转磅", "كيلوغرام إلى رطل", "ק״ג לליברה");
            Add("Паундове към килограми", "Паундове към килограми", "Pounds to kilograms", "Фунты в килограммы", "Pfund zu Kilogramm", "Livres vers kilogrammes", "Libbre in chilogrammi", "Libras a kilogramos", "Funty na kilogramy", "Livre în kilograme", "Pond naar kilogram", "Λίβρες σε κιλά", "Pund till kilogram", "Pound -> kilogram", "ポンド から kg", "磅转千克", "رطل إلى كيلوغرام", "ליברה לק״ג");
            Add("Целзий към Фаренхайт", "Целзий към Фаренхайт", "Celsius to Fahrenheit", "Цельсий в Фаренгейт", "Celsius zu Fahrenheit", "Celsius vers Fahrenheit", "Celsius in Fahrenheit", "Celsius a Fahrenheit", "Celsjusz na Fahrenheit", "Celsius în Fahrenheit", "Celsius naar Fahrenheit", "Κελσίου σε Φαρενάιτ", "Celsius till Fahrenheit", "Santigrat -> Fahrenheit", "摂氏 から 華氏", "摄氏转华氏", "مئوي إلى فهرنهايت", "צלזיוס לפרנהייט");
            Add("Фаренхайт към Целзий", "Фаренхайт към Целзий", "Fahrenheit to Celsius", "Фаренгейт в Цельсий", "Fahrenheit zu Celsius", "Fahrenheit vers Celsius", "Fahrenheit in Celsius", "Fahrenheit a Celsius", "Fahrenheit na Celsjusz", "Fahrenheit în Celsius", "Fahrenheit naar Celsius", "Φαρενάιτ σε Κελσίου", "Fahrenheit till Celsius", "Fahrenheit -> Santigrat", "華氏 から 摂氏", "华氏转摄氏", "فهرنهايت إلى مئوي", "פרנהייט לצלזיוס");
            // The unit words of the Мерки result.
            Add("мили", "мили", "miles", "миль", "Meilen", "miles", "miglia", "millas", "mil", "mile", "mijl", "μίλια", "miles", "mil", "マイル", "英里", "ميل", "מייל");
            Add("километра", "километра", "kilometers", "километров", "Kilometer", "kilomètres", "chilometri", "kilómetros", "kilometrów", "kilometri", "kilometer", "χιλιόμετρα", "kilometer", "kilometre", "キロメートル", "千米", "كيلومتر", "קילומטר");
            Add("сантиметра", "сантиметра", "centimeters", "сантиметров", "Zentimeter", "centimètres", "centimetri", "centímetros", "centymetrów", "centimetri", "centimeter", "εκατοστά", "centimeter", "santimetre", "センチメートル", "厘米", "سنتيمتر", "סנטימטר");
            Add("инча", "инча", "inches", "дюймов", "Zoll", "pouces", "pollici", "pulgadas", "cali", "inchi", "inch", "ίντσες", "tum", "inç", "インチ", "英寸", "بوصة", "אינץ'");
            Add("фута", "фута", "feet", "футов", "Fuß", "pieds", "piedi", "pies", "stóp", "picioare", "voet", "πόδια", "fot", "fit", "フィート", "英尺", "قدم", "רגל");
            Add("паунда", "паунда", "pounds", "фунтов", "Pfund", "livres", "libbre", "libras", "funtów", "livre", "pond", "λίβρες", "pund", "pound", "ポンド", "磅", "رطل", "ליברות");
            Add("килограма", "килограма", "kilograms", "килограммов", "Kilogramm", "kilogrammes", "chilogrammi", "kilogramos", "kilogramów", "kilograme", "kilogram", "κιλά", "kilogram", "kilogram", "キログラム", "千克", "كيلوغرام", "קילוגרם");
            Add("м", "м", "m", "м", "m", "m", "m", "m", "m", "m", "m", "m", "m", "m", "m", "米", "م", "מ'");
            Add("Колко е X% от числото Y?", "Колко е X% от числото Y?", "What is X% of Y?", "Сколько составляет X% от Y?", "Wie viel sind X% von Y?", "Combien font X % de Y ?", "Quanto fa X% di Y?", "¿Cuánto es X% de Y?", "Ile wynosi X% z Y?", "Cât este X% din Y?", "Hoeveel is X% van Y?", "Πόσο είναι το X% του Y;", "Hur mycket är X% av Y?", "Y'nin yüzde X'i kaçtır?", "Y の X% はいくつ?", "Y 的 X% 是多少？", "كم يساوي X% من Y؟", "כמה הם X% מ-Y?");
            Add("Колко процента е X от Y?", "Колко процента е X от Y?", "What percent is X of Y?", "Сколько процентов X от Y?", "Wie viel Prozent sind X von Y?", "Quel pourcentage représente X de Y ?", "Che percentuale è X di Y?", "¿Qué porcentaje es X de Y?", "Jaki procent stanowi X z Y?", "Ce procent este X din Y?", "Welk percentage is X van Y?", "Τι ποσοστό είναι το X από το Y;", "Hur många procent är X av Y?", "X, Y'nin yüzde kaçı?", "X は Y の何%?", "X 占 Y 的百分之几？", "كم بالمئة يمثل X من Y؟", "כמה אחוזים הם X מתוך Y?");
            Add("Колко процента е ДДС при X -> Y?", "Колко процента е ДДС при X -> Y?", "What is the VAT percent from X -> Y?", "Какой процент НДС при X -> Y?", "Wie viel MwSt. von X -> Y?", "Quel est le pourcentage de TVA de X -> Y ?", "Qual è la percentuale IVA da X -> Y?", "¿Cuál es el porcentaje de IVA de X -> Y?", "Jaki jest procent VAT z X -> Y?", "Care este procentul TVA de la X -> Y?", "Wat is het btw-percentage van X -> Y?", "Ποιο είναι το ποσοστό ΦΠΑ από X -> Y;", "Vad är momsprocenten från X -> Y?", "X -> Y için KDV yüzdesi nedir?", "X -> Y の消費税率は?", "X -> Y 的增值税百分比是多少？", "ما نسبة الضريبة من X إلى Y؟", "מהו אחוז המע״מ מ-X ל-Y?");

            Add("Файл", "Файл", "File", "Файл", "Datei", "Fichier", "File", "Archivo", "Plik", "Fișier", "Bestand", "Αρχείο", "Fil", "Dosya", "ファイル", "文件", "ملف", "קובץ");
            Add("Към", "Към", "To", "Куда", "Nach", "Vers", "A", "A", "Do", "Către", "Naar", "Προς", "Till", "Hedef", "宛先", "到", "إلى", "אל");
            Add("Прогрес", "Прогрес", "Progress", "Прогресс", "Fortschritt", "Progression", "Avanzamento", "Progreso", "Postęp", "Progres", "Voortgang", "Πρόοδος", "Framsteg", "İlerleme", "進行状況", "进度", "التقدم", "התקדמות");
            Add("Скорост", "Скорост", "Speed", "Скорость", "Geschwindigkeit", "Vitesse", "Velocità", "Velocidad", "Prędkość", "Viteză", "Snelheid", "Ταχύτητα", "Hastighet", "Hız", "速度", "速度", "السرعة", "מהירות");
            // Alignment pads on the left to a minimum width, so {0,5} with 12 gives "   12".
            // Values wider than the width are not cut: 1234567 in {1,6} prints all seven digits.
            // Every column keeps the same widths so the counts line up the same way in each
            // language.
            Add("Папки: {0,5} Файлове: {1,6} Остават: {2,6}", "Папки: {0,5} Файлове: {1,6} Остават: {2,6}", "Folders: {0,5} Files: {1,6} Left: {2,6}", "Папки: {0,5} Файлы: {1,6} Осталось: {2,6}", "Ordner: {0,5} Dateien: {1,6} Übrig: {2,6}", "Dossiers : {0,5} Fichiers : {1,6} Restants : {2,6}", "Cartelle: {0,5} File: {1,6} Rimasti: {2,6}", "Carpetas: {0,5} Archivos: {1,6} Restan: {2,6}", "Foldery: {0,5} Pliki: {1,6} Pozostało: {2,6}", "Foldere: {0,5} Fișiere: {1,6} Rămase: {2,6}", "Mappen: {0,5} Bestanden: {1,6} Over: {2,6}", "Φάκελοι: {0,5} Αρχεία: {1,6} Απομένουν: {2,6}", "Mappar: {0,5} Filer: {1,6} Kvar: {2,6}", "Klasör: {0,5} Dosya: {1,6} Kalan: {2,6}", "フォルダー: {0,5} ファイル: {1,6} 残り: {2,6}", "文件夹: {0,5} 文件: {1,6} 剩余: {2,6}", "المجلدات: {0,5} الملفات: {1,6} المتبقي: {2,6}", "תיקיות: {0,5} קבצים: {1,6} נותרו: {2,6}");
            Add("Име", "Име", "Name", "Имя", "Name", "Nom", "Nome", "Nombre", "Nazwa", "Nume", "Naam", "Όνομα", "Namn", "Ad", "名前", "名称", "الاسم", "שם");
            Add("Размер", "Размер", "Size", "Размер", "Größe", "Taille", "Dimensione", "Tamaño", "Rozmiar", "Dimensiune", "Grootte", "Μέγεθος", "Storlek", "Boyut", "サイズ", "大小", "الحجم", "גודל");
            Add("Тип", "Тип", "Type", "Тип", "Typ", "Type", "Tipo", "Tipo", "Typ", "Tip", "Type", "Τύπος", "Typ", "Tür", "種類", "类型", "النوع", "סוג");
            // The key is English, so the Bulgarian column holds the translation.
            Add("Date modified", "Дата на промяна", "Date modified", "Дата изменения", "Änderungsdatum", "Date de modification", "Data modifica", "Fecha de modificación", "Data modyfikacji", "Data modificării", "Gewijzigd op", "Ημερομηνία τροποποίησης", "Ändringsdatum", "Değiştirme tarihi", "更新日時", "修改日期", "تاريخ التعديل", "תאריך שינוי");
            // "Папка" is already registered above. Because Add assigns through the indexer, this
            // later row replaces the earlier one instead of throwing; both rows carry the same
            // texts.
            Add("Папка", "Папка", "Folder", "Папка", "Ordner", "Dossier", "Cartella", "Carpeta", "Folder", "Folder", "Map", "Φάκελος", "Mapp", "Klasör", "フォルダー", "文件夹", "مجلد", "תיקייה");
            Add("Transfer", "Прехвърли", "Transfer", "Передать", "Übertragen", "Transférer", "Trasferisci", "Transferir", "Przenieś", "Transferă", "Overzetten", "Μεταφορά", "Överför", "Aktar", "転送", "传输", "نقل", "העבר");
            Add("Добави", "Добави", "Add", "Добавить", "Hinzufügen", "Ajouter", "Aggiungi", "Añadir", "Dodaj", "Adaugă", "Toevoegen", "Προσθήκη", "Lägg till", "Ekle", "追加", "添加", "إضافة", "הוסף");
            Add("Избери всички",
                "Избери всички",
                "Select All",
                "Выбрать все",
                "Alle auswählen",
                "Tout sélectionner",
                "Seleziona tutto",
                "Seleccionar todo",
                "Zaznacz wszystko",
                "Selectează tot",
                "Alles selecteren",
                "Επιλογή όλων",
                "Markera alla",
                "Tümünü seç",
                "すべて選択",
                "全选",
                "تحديد الكل",
                "בחר הכל");

            // These lowercase keys are distinct from the capitalized "Папка" row under ordinal
            // comparison.
            Add("папка", "папка", "folder", "папка", "Ordner", "dossier", "cartella", "carpeta", "folder", "folder", "map", "φάκελος", "mapp", "klasör", "フォルダー", "文件夹", "مجلد", "תיקייה");
            Add("папки", "папки", "folders", "папки", "Ordner", "dossiers", "cartelle", "carpetas", "foldery", "foldere", "mappen", "φάκελοι", "mappar", "klasörler", "フォルダー", "文件夹", "مجلدات", "תיקיות");
            Add("файл", "файл", "file", "файл", "Datei", "fichier", "file", "archivo", "plik", "fișier", "bestand", "αρχείο", "fil", "dosya", "ファイル", "文件", "ملف", "קובץ");
            Add("файла", "файла", "files", "файла", "Dateien", "fichiers", "file", "archivos", "pliki", "fișiere", "bestanden", "αρχεία", "filer", "dosya", "ファイル", "文件", "ملفات", "קבצים");
            // The spaces are part of the value and survive Translate, because the blank check
            // rejects only cells that are entirely whitespace. The Hebrew cell ends in "ו-" with
            // no trailing space.
            Add(" и ", " и ", " and ", " и ", " und ", " et ", " e ", " y ", " i ", " și ", " en ", " και ", " och ", " ve ", " と ", " 和 ", " و ", " ו-");

            Add("Нагоре", "Нагоре", "Up", "Вверх", "Nach oben", "Haut", "Su", "Arriba", "W górę", "Sus", "Omhoog", "Πάνω", "Upp", "Yukarı", "上へ", "向上", "أعلى", "למעלה");
            // The texts match the "Избери всички" row but sit under an English key, so callers
            // passing either spelling get a translation.
            Add("Select All",
                "Избери всички",
                "Select All",
                "Выбрать все",
                "Alle auswählen",
                "Tout sélectionner",
                "Seleziona tutto",
                "Seleccionar todo",
                "Zaznacz wszystko",
                "Selectează tot",
                "Alles selecteren",
                "Επιλογή όλων",
                "Markera alla",
                "Tümünü seç",
                "すべて選択",
                "全选",
                "تحديد الكل",
                "בחר הכל");
            Add("Open Folder",
                "Отвори папка",
                "Open Folder",
                "Открыть папку",
                "Ordner öffnen",
                "Ouvrir le dossier",
                "Apri cartella",
                "Abrir carpeta",
                "Otwórz folder",
                "Deschide folderul",
                "Map openen",
                "Άνοιγμα φακέλου",
                "Öppna mapp",
                "Klasörü aç",
                "フォルダーを開く",
                "打开文件夹",
                "افتح المجلد",
                "פתח תיקייה");
            Add("Copy to Clipboard",
                "Копирай в Clipboard",
                "Copy to Clipboard",
                "Копировать в Clipboard",
                "In die Zwischenablage kopieren",
                "Copier dans le presse-papiers",
                "Copia negli appunti",
                "Copiar al portapapeles",
                "Kopiuj do schowka",
                "Copiază în Clipboard",
                "Kopiëren naar klembord",
                "Αντιγραφή στο πρόχειρο",
                "Kopiera till urklipp",
                "Panoya kopyala",
                "クリップボードにコピー",
                "复制到剪贴板",
                "نسخ إلى الحافظة",
                "העתק ללוח");
            // This English key duplicates the texts of the "Име" row for callers that pass "Name".
            Add("Name",
                "Име",
                "Name",
                "Имя",
                "Name",
                "Nom",
                "Nome",
                "Nombre",
                "Nazwa",
                "Nume",
                "Naam",
                "Όνομα",
                "Namn",
                "Ad",
                "名前",
                "名称",
                "الاسم",
                "שם");

            Add("Path + Name",
                "Път + Име",
                "Path + Name",
                "Путь + Имя",
                "Pfad + Name",
                "Chemin + nom",
                "Percorso + nome",
                "Ruta + nombre",
                "Ścieżka + nazwa",
                "Cale + nume",
                "Pad + naam",
                "Διαδρομή + όνομα",
                "Sökväg + namn",
                "Yol + ad",
                "パス + 名前",
                "路径 + 名称",
                "المسار + الاسم",
                "נתיב + שם");
            // From here on keys are English, so column 0 is a real Bulgarian translation, not a
            // copy of the key.
            Add("Go", "Отиди", "Go", "Перейти", "Los", "Aller", "Vai", "Ir", "Idź", "Mergi", "Ga", "Μετάβαση", "Gå", "Git", "移動", "转到", "اذهب", "עבור");
            Add("This PC", "Този компютър", "This PC", "Этот компьютер", "Dieser PC", "Ce PC", "Questo PC", "Este equipo", "Ten komputer", "Acest PC", "Deze pc", "Αυτός ο υπολογιστής", "Den här datorn", "Bu Bilgisayar", "この PC", "此电脑", "هذا الكمبيوتر", "מחשב זה");
            Add("Desktop", "Работен плот", "Desktop", "Рабочий стол", "Desktop", "Bureau", "Desktop", "Escritorio", "Pulpit", "Desktop", "Bureaublad", "Επιφάνεια εργασίας", "Skrivbord", "Masaustu", "デスクトップ", "桌面", "سطح المكتب", "שולחן עבודה");
            Add("Documents", "Документи", "Documents", "Документы", "Dokumente", "Documents", "Documenti", "Documentos", "Dokumenty", "Documente", "Documenten", "Έγγραφα", "Dokument", "Belgeler", "ドキュメント", "文档", "المستندات", "מסמכים");
            Add("Downloads", "Изтегляния", "Downloads", "Загрузки", "Downloads", "Téléchargements", "Download", "Descargas", "Pobrane", "Descărcări", "Downloads", "Λήψεις", "Hämtade filer", "İndirilenler", "ダウンロード", "下载", "التنزيلات", "הורדות");
            Add("Pictures", "Картини", "Pictures", "Изображения", "Bilder", "Images", "Immagini", "Imágenes", "Obrazy", "Imagini", "Afbeeldingen", "Εικόνες", "Bilder", "Resimler", "ピクチャ", "图片", "الصور", "תמונות");
            Add("Music", "Музика", "Music", "Музыка", "Musik", "Musique", "Musica", "Música", "Muzyka", "Muzică", "Muziek", "Μουσική", "Musik", "Müzik", "音楽", "音乐", "الموسيقى", "מוזיקה");
            Add("Videos", "Видео", "Videos", "Видео", "Videos", "Vidéos", "Video", "Vídeos", "Wideo", "Videoclipuri", "Video's", "Βίντεο", "Videor", "Videolar", "ビデオ", "视频", "الفيديوهات", "סרטונים");

            // The zero is literal text, not a placeholder. Other counts go through the placeholder
            // rows below.
            Add("0 items",
                "0 елемента",
                "0 items",
                "0 элементов",
                "0 Elemente",
                "0 éléments",
                "0 elementi",
                "0 elementos",
                "0 elementów",
                "0 elemente",
                "0 items",
                "0 στοιχεία",
                "0 objekt",
                "0 öğe",
                "0 項目",
                "0 项",
                "0 عنصر",
                "0 פריטים");

            // The key wording differs from the translated templates. Format uses only the template
            // found for the current language, and the key text becomes the template only when no
            // cell can be read.
            Add("{0} items selected",
                "Избрани: {0}",
                "Selected: {0}",
                "Выбрано: {0}",
                "Ausgewählt: {0}",
                "Sélectionnés : {0}",
                "Selezionati: {0}",
                "Seleccionados: {0}",
                "Wybrano: {0}",
                "Selectate: {0}",
                "Geselecteerd: {0}",
                "Επιλεγμένα: {0}",
                "Valda: {0}",
                "Seçilen: {0}",
                "選択: {0}",
                "已选择：{0}",
                "المحدد: {0}",
                "נבחרו: {0}");

            // The three spaces between the placeholders are kept verbatim in every column.
            Add("{0} items selected   {1}",
                "Избрани: {0}   {1}",
                "Selected: {0}   {1}",
                "Выбрано: {0}   {1}",
                "Ausgewählt: {0}   {1}",
                "Sélectionnés : {0}   {1}",
                "Selezionati: {0}   {1}",
                "Seleccionados: {0}   {1}",
                "Wybrano: {0}   {1}",
                "Selectate: {0}   {1}",
                "Geselecteerd: {0}   {1}",
                "Επιλεγμένα: {0}   {1}",
                "Valda: {0}   {1}",
                "Seçilen: {0}   {1}",
                "選択: {0}   {1}",
                "已选择：{0}   {1}",
                "المحدد: {0}   {1}",
                "נבחרו: {0}   {1}");

            // Each language may order the words freely, but {0}, {1} and {2} keep their meaning in
            // every column: items, files, folders.
            Add("{0} items ({1} files, {2} folders)",
                "{0} елемента ({1} файла, {2} папки)",
                "{0} items ({1} files, {2} folders)",
                "{0} элементов ({1} файлов, {2} папок)",
                "{0} Elemente ({1} Dateien, {2} Ordner)",
                "{0} éléments ({1} fichiers, {2} dossiers)",
                "{0} elementi ({1} file, {2} cartelle)",
                "{0} elementos ({1} archivos, {2} carpetas)",
                "{0} elementów ({1} plików, {2} folderów)",
                "{0} elemente ({1} fișiere, {2} foldere)",
                "{0} items ({1} bestanden, {2} mappen)",
                "{0} στοιχεία ({1} αρχεία, {2} φάκελοι)",
                "{0} objekt ({1} filer, {2} mappar)",
                "{0} öğe ({1} dosya, {2} klasör)",
                "{0} 項目 ({1} ファイル, {2} フォルダー)",
                "{0} 项（{1} 文件，{2} 文件夹）",
                "{0} عنصر ({1} ملفات، {2} مجلدات)",
                "{0} פריטים ({1} קבצים, {2} תיקיות)");

            Add("Предстоящи папки:",
                "Предстоящи папки:",
                "Upcoming folders:",
                "Предстоящие папки:",
                "Anstehende Ordner:",
                "Dossiers à venir :",
                "Cartelle in attesa:",
                "Carpetas pendientes:",
                "Nadchodzące foldery:",
                "Foldere în așteptare:",
                "Aankomende mappen:",
                "Επερχόμενοι φάκελοι:",
                "Kommande mappar:",
                "Bekleyen klasörler:",
                "保留中のフォルダー:",
                "待处理文件夹：",
                "المجلدات القادمة:",
                "תיקיות בהמתנה:");

            // This key ends in "..." and is distinct from the "Избери папка" row further down.
            Add("Избери папка...", "Избери папка...", "Choose folder...", "Выбери папку...", "Ordner wählen...", "Choisir un dossier...", "Scegli cartella...", "Elegir carpeta...", "Wybierz folder...", "Alege folder...", "Map kiezen...", "Επιλογή φακέλου...", "Välj mapp...", "Klasör seç...", "フォルダーを選択...", "选择文件夹...", "اختر مجلد...", "בחר תיקייה...");
            Add("Дата:", "Дата:", "Date:", "Дата:", "Datum:", "Date :", "Data:", "Fecha:", "Data:", "Data:", "Datum:", "Ημερομηνία:", "Datum:", "Tarih:", "日付:", "日期：", "التاريخ:", "תאריך:");
            Add("Час:", "Час:", "Time:", "Время:", "Zeit:", "Heure :", "Ora:", "Hora:", "Czas:", "Ora:", "Tijd:", "Ώρα:", "Tid:", "Saat:", "時刻:", "时间：", "الوقت:", "שעה:");
            Add("Смени дата/час",
                "Смени дата/час",
                "Change Date/Time",
                "Изменить дату/время",
                "Datum/Uhrzeit ändern",
                "Changer date/heure",
                "Cambia data/ora",
                "Cambiar fecha/hora",
                "Zmień datę/godzinę",
                "Schimbă data/ora",
                "Datum/tijd wijzigen",
                "Αλλαγή ημερομηνίας/ώρας",
                "Ändra datum/tid",
                "Tarih/Saat Değiştir",
                "日時を変更",
                "更改日期/时间",
                "تغيير التاريخ/الوقت",
                "שנה תאריך/שעה");
            Add("Запази лог",
                "Запази лог",
                "Save Log",
                "Сохранить лог",
                "Protokoll speichern",
                "Enregistrer le journal",
                "Salva log",
                "Guardar registro",
                "Zapisz log",
                "Salvează jurnalul",
                "Log opslaan",
                "Αποθήκευση καταγραφής",
                "Spara logg",
                "Günlüğü Kaydet",
                "ログを保存",
                "保存日志",
                "حفظ السجل",
                "שמור יומן");
            Add("Статус:", "Статус:", "Status:", "Статус:", "Status:", "Statut :", "Stato:", "Estado:", "Status:", "Stare:", "Status:", "Κατάσταση:", "Status:", "Durum:", "状態:", "状态：", "الحالة:", "סטטוס:");
            // These are fixed "0" labels. The "{0}" rows below carry the live counts under
            // separate keys.
            Add("Променени: 0", "Променени: 0", "Changed: 0", "Изменено: 0", "Geändert: 0", "Modifiés : 0", "Modificati: 0", "Cambiados: 0", "Zmieniono: 0", "Modificate: 0", "Gewijzigd: 0", "Αλλαγμένα: 0", "Ändrade: 0", "Değişen: 0", "変更: 0", "已更改：0", "تم التغيير: 0", "שונו: 0");
            Add("Пропуснати: 0", "Пропуснати: 0", "Skipped: 0", "Пропущено: 0", "Übersprungen: 0", "Ignorés : 0", "Saltati: 0", "Omitidos: 0", "Pominięto: 0", "Omise: 0", "Overgeslagen: 0", "Παραλείφθηκαν: 0", "Hoppade över: 0", "Atlanan: 0", "スキップ: 0", "已跳过：0", "تم التخطي: 0", "דולגו: 0");
            Add("Грешки: 0", "Грешки: 0", "Errors: 0", "Ошибки: 0", "Fehler: 0", "Erreurs : 0", "Errori: 0", "Errores: 0", "Błędy: 0", "Erori: 0", "Fouten: 0", "Σφάλματα: 0", "Fel: 0", "Hata: 0", "エラー: 0", "错误：0", "الأخطاء: 0", "שגיאות: 0");

            Add("Статус: Работи...", "Статус: Работи...", "Status: Working...", "Статус: Выполняется...", "Status: Läuft...", "Statut : en cours...", "Stato: in esecuzione...", "Estado: trabajando...", "Status: działa...", "Stare: rulează...", "Status: bezig...", "Κατάσταση: σε εξέλιξη...", "Status: arbetar...", "Durum: çalışıyor...", "状態: 実行中...", "状态：处理中...", "الحالة: يعمل...", "סטטוס: עובד...");
            Add("Статус: Няма избрано",
                "Статус: Няма избрано",
                "Status: Nothing Selected",
                "Статус: Ничего не выбрано",
                "Status: Nichts ausgewählt",
                "Statut : rien de sélectionné",
                "Stato: nulla selezionato",
                "Estado: nada seleccionado",
                "Status: nic nie wybrano",
                "Stare: nimic selectat",
                "Status: niets geselecteerd",
                "Κατάσταση: δεν έχει επιλεγεί τίποτα",
                "Status: inget valt",
                "Durum: seçim yok",
                "状態: 未選択",
                "状态：未选择",
                "الحالة: لا يوجد تحديد",
                "סטטוס: לא נבחר דבר");
            Add("Статус: Готово", "Статус: Готово", "Status: Done", "Статус: Готово", "Status: Fertig", "Statut : terminé", "Stato: completato", "Estado: listo", "Status: gotowe", "Stare: gata", "Status: klaar", "Κατάσταση: έτοιμο", "Status: klart", "Durum: tamam", "状態: 完了", "状态：完成", "الحالة: تم", "סטטוס: הושלם");
            Add("Статус: Грешка", "Статус: Грешка", "Status: Error", "Статус: Ошибка", "Status: Fehler", "Statut : erreur", "Stato: errore", "Estado: error", "Status: błąd", "Stare: eroare", "Status: fout", "Κατάσταση: σφάλμα", "Status: fel", "Durum: hata", "状態: エラー", "状态：错误", "الحالة: خطأ", "סטטוס: שגיאה");
            Add("Статус: Готов", "Статус: Готов", "Status: Ready", "Статус: Готов", "Status: Bereit", "Statut : prêt", "Stato: pronto", "Estado: preparado", "Status: gotowy", "Stare: pregătit", "Status: gereed", "Κατάσταση: σε ετοιμότητα", "Status: redo", "Durum: hazır", "状態: 準備完了", "状态：就绪", "الحالة: جاهز", "סטטוס: מוכן");
            Add("Статус: Готово!", "Статус: Готово!", "Status: Done!", "Статус: Готово!", "Status: Fertig!", "Statut : terminé !", "Stato: completato!", "Estado: ¡listo!", "Status: gotowe!", "Stare: gata!", "Status: klaar!", "Κατάσταση: έτοιμο!", "Status: klart!", "Durum: tamam!", "状態: 完了!", "状态：完成！", "الحالة: تم!", "סטטוס: הושלם!");
            Add("Статус: Невалидна дата/час", "Статус: Невалидна дата/час", "Status: Invalid date/time", "Статус: Неверная дата/время", "Status: Ungültiges Datum/Uhrzeit", "Statut : date/heure invalide", "Stato: data/ora non valida", "Estado: fecha/hora no válida", "Status: nieprawidłowa data/godzina", "Stare: dată/oră invalidă", "Status: ongeldige datum/tijd", "Κατάσταση: μη έγκυρη ημερομηνία/ώρα", "Status: ogiltigt datum/tid", "Durum: geçersiz tarih/saat", "状態: 無効な日付/時刻", "状态：日期/时间无效", "الحالة: تاريخ/وقت غير صالح", "סטטוס: תאריך/שעה לא חוקיים");
            Add("Статус: Няма обработени файлове!", "Статус: Няма обработени файлове!", "Status: No files processed!", "Статус: Нет обработанных файлов!", "Status: Keine Dateien verarbeitet!", "Statut : aucun fichier traité !", "Stato: nessun file elaborato!", "Estado: ¡no se procesó ningún archivo!", "Status: nie przetworzono plików!", "Stare: niciun fișier procesat!", "Status: geen bestanden verwerkt!", "Κατάσταση: δεν επεξεργάστηκαν αρχεία!", "Status: inga filer bearbetades!", "Durum: işlenen dosya yok!", "状態: 処理されたファイルはありません!", "状态：没有处理任何文件！", "الحالة: لم تتم معالجة أي ملفات!", "סטטוס: לא עובדו קבצים!");
            Add("Статус: Прекъснато поради грешка!", "Статус: Прекъснато поради грешка!", "Status: Interrupted by an error!", "Статус: Прервано из-за ошибки!", "Status: Wegen eines Fehlers abgebrochen!", "Statut : interrompu par une erreur !", "Stato: interrotto da un errore!", "Estado: ¡interrumpido por un error!", "Status: przerwano z powodu błędu!", "Stare: întrerupt din cauza unei erori!", "Status: onderbroken door een fout!", "Κατάσταση: διακόπηκε λόγω σφάλματος!", "Status: avbrutet på grund av ett fel!", "Durum: bir hata nedeniyle kesildi!", "状態: エラーのため中断しました!", "状态：因错误而中断！", "الحالة: توقف بسبب خطأ!", "סטטוס: הופסק עקב שגיאה!");
            // This is the Format counterpart of the fixed ": 0" row above, stored under its own
            // key.
            Add("Променени: {0}", "Променени: {0}", "Changed: {0}", "Изменено: {0}", "Geändert: {0}", "Modifiés : {0}", "Modificati: {0}", "Cambiados: {0}", "Zmieniono: {0}", "Modificate: {0}", "Gewijzigd: {0}", "Αλλαγμένα: {0}", "Ändrade: {0}", "Değişen: {0}", "変更: {0}", "已更改：{0}", "تم التغيير: {0}", "שונו: {0}");
            Add("Пропуснати: {0}", "Пропуснати: {0}", "Skipped: {0}", "Пропущено: {0}", "Übersprungen: {0}", "Ignorés : {0}", "Saltati: {0}", "Omitidos: {0}", "Pominięto: {0}", "Omise: {0}", "Overgeslagen: {0}", "Παραλείφθηκαν: {0}", "Hoppade över: {0}", "Atlanan: {0}", "スキップ: {0}", "已跳过：{0}", "تم التخطي: {0}", "דולגו: {0}");
            Add("Грешки: {0}", "Грешки: {0}", "Errors: {0}", "Ошибки: {0}", "Fehler: {0}", "Erreurs : {0}", "Errori: {0}", "Errores: {0}", "Błędy: {0}", "Erori: {0}", "Fouten: {0}", "Σφάλματα: {0}", "Fel: {0}", "Hata: {0}", "エラー: {0}", "错误：{0}", "الأخطاء: {0}", "שגיאות: {0}");

            Add("Избери папка", "Избери папка", "Choose Folder", "Выбери папку", "Ordner wählen", "Choisir un dossier", "Scegli cartella", "Elegir carpeta", "Wybierz folder", "Alege folder", "Map kiezen", "Επιλογή φακέλου", "Välj mapp", "Klasör seç", "フォルダーを選択", "选择文件夹", "اختر مجلد", "בחר תיקייה");

            Add("Потвърждение", "Потвърждение", "Confirmation", "Подтверждение", "Bestätigung", "Confirmation", "Conferma", "Confirmación", "Potwierdzenie", "Confirmare", "Bevestiging", "Επιβεβαίωση", "Bekräftelse", "Onay", "確認", "确认", "تأكيد", "אישור");
            Add("Сигурни ли сте, че искате да излезете?", "Сигурни ли сте, че искате да излезете?", "Are you sure you want to exit?", "Вы уверены, что хотите выйти?", "Möchten Sie wirklich beenden?", "Voulez-vous vraiment quitter ?", "Vuoi davvero uscire?", "¿Seguro que quieres salir?", "Czy na pewno chcesz wyjść?", "Sigur doriți să ieșiți?", "Weet u zeker dat u wilt afsluiten?", "Είστε βέβαιοι ότι θέλετε να βγείτε;", "Är du säker på att du vill avsluta?", "Çıkmak istediğinizden emin misiniz?", "終了してもよろしいですか？", "确定要退出吗？", "هل أنت متأكد أنك تريد الخروج؟", "האם אתה בטוח שברצונך לצאת?");
            Add("Да", "Да", "Yes", "Да", "Ja", "Oui", "Sì", "Sí", "Tak", "Da", "Ja", "Ναι", "Ja", "Evet", "はい", "是", "نعم", "כן");
            Add("Не", "Не", "No", "Нет", "Nein", "Non", "No", "No", "Nie", "Nu", "Nee", "Όχι", "Nej", "Hayır", "いいえ", "否", "لا", "לא");

            Add("Licence: Freeware!", "Лиценз: Freeware!", "Licence: Freeware!", "Лицензия: Freeware!", "Lizenz: Freeware!", "Licence : Freeware !", "Licenza: Freeware!", "Licencia: Freeware!", "Licencja: Freeware!", "Licență: Freeware!", "Licentie: Freeware!", "Άδεια: Freeware!", "Licens: Freeware!", "Lisans: Freeware!", "ライセンス: Freeware!", "许可：Freeware!", "الترخيص: Freeware!", "רישיון: Freeware!");
            // The text is the same in every column, so this row behaves like a key with no row.
            Add("Copyright © 2026 | Dana Holt",
                "Copyright © 2026 | Dana Holt",
                "Copyright © 2026 | Dana Holt",
                "Copyright © 2026 | Dana Holt",
                "Copyright © 2026 | Dana Holt",
                "Copyright © 2026 | Dana Holt",
                "Copyright © 2026 | Dana Holt",
                "Copyright © 2026 | Dana Holt",
                "Copyright © 2026 | Dana Holt",
                "Copyright © 2026 | Dana Holt",
                "Copyright © 2026 | Dana Holt",
                "Copyright © 2026 | Dana Holt",
                "Copyright © 2026 | Dana Holt",
                "Copyright © 2026 | Dana Holt",
                "Copyright © 2026 | Dana Holt",
                "Copyright © 2026 | Dana Holt",
                "Copyright © 2026 | Dana Holt",
                "Copyright © 2026 | Dana Holt");
            Add("Копирай имейл", "Копирай имейл", "Copy Email", "Копировать имейл", "E-Mail kopieren", "Copier l'e-mail", "Copia e-mail", "Copiar correo", "Kopiuj e-mail", "Copiază e-mail", "E-mail kopiëren", "Αντιγραφή e-mail", "Kopiera e-post", "E-postayı kopyala", "メールをコピー", "复制邮箱", "نسخ البريد الإلكتروني", "העתק אימייל");
            Add("Почерпи шоколад", "Почерпи шоколад", "Buy Me Chocolate", "Угости шоколадом", "Schokolade spendieren", "Offrir du chocolat", "Offrimi cioccolato", "Invítame un chocolate", "Postaw czekoladę", "Dă-mi o ciocolată", "Trakteer op chocolade", "Κέρασέ με σοκολάτα", "Bjud på choklad", "Bana çikolata ısmarla", "チョコをおごる", "请我吃巧克力", "اشترِ لي شوكولاتة", "קנה לי שוקולד");
            Add("Home Page", "Home Page", "Home Page", "Домашняя страница", "Startseite", "Page d'accueil", "Home Page", "Página principal", "Strona główna", "Pagina principală", "Startpagina", "Αρχική σελίδα", "Startsida", "Ana Sayfa", "ホームページ", "主页", "الصفحة الرئيسية", "דף הבית");

            // The template has three placeholders: {0} is the file text and {1} and {2} are byte
            // counts, with "\n\n" leaving a blank line between the parts. The Hebrew cell escapes
            // the quote inside its abbreviation with \" so the string literal stays closed.
            Add("Файлът вече съществува частично:\n\n{0}\n\nИма: {1} байта\nОбщо: {2} байта",
                "Файлът вече съществува частично:\n\n{0}\n\nИма: {1} байта\nОбщо: {2} байта",
                "The file already exists partially:\n\n{0}\n\nExisting: {1} bytes\nTotal: {2} bytes",
                "Файл уже существует частично:\n\n{0}\n\nЕсть: {1} байт\nВсего: {2} байт",
                "Die Datei existiert bereits teilweise:\n\n{0}\n\nVorhanden: {1} Bytes\nGesamt: {2} Bytes",
                "Le fichier existe déjà partiellement :\n\n{0}\n\nExistant : {1} octets\nTotal : {2} octets",
                "Il file esiste già parzialmente:\n\n{0}\n\nEsistenti: {1} byte\nTotale: {2} byte",
                "El archivo ya existe parcialmente:\n\n{0}\n\nExiste: {1} bytes\nTotal: {2} bytes",
                "Plik już istnieje częściowo:\n\n{0}\n\nIstnieje: {1} bajtów\nŁącznie: {2} bajtów",
                "Fișierul există deja parțial:\n\n{0}\n\nExistă: {1} bytes\nTotal: {2} bytes",
                "Bestand bestaat al gedeeltelijk:\n\n{0}\n\nAanwezig: {1} bytes\nTotaal: {2} bytes",
                "Το αρχείο υπάρχει ήδη μερικώς:\n\n{0}\n\nΥπάρχουν: {1} bytes\nΣύνολο: {2} bytes",
                "Filen finns redan delvis:\n\n{0}\n\nBefintligt: {1} byte\nTotalt: {2} byte",
                "Dosya kısmen zaten mevcut:\n\n{0}\n\nVar olan: {1} bayt\nToplam: {2} bayt",
                "ファイルは一部すでに存在します:\n\n{0}\n\n既存: {1} バイト\n合計: {2} バイト",
                "文件已部分存在：\n\n{0}\n\n现有：{1} 字节\n总计：{2} 字节",
                "الملف موجود جزئيا بالفعل:\n\n{0}\n\nالموجود: {1} بايت\nالإجمالي: {2} بايت",
                "הקובץ כבר קיים חלקית:\n\n{0}\n\nקיים: {1} בתים\nסה\"כ: {2} בתים");

            // The dictionary only ever reaches the private readonly Translations field and is read
            // only through Translate. After initialization nothing writes to it, so lookups see a
            // fixed table.
            return d;
        }
    }
}
