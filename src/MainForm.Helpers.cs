/*
 * Builds the percent-calculator tab and supplies the static helpers the rest of the form uses for
 * file listings, custom-extension lists, EXIF dates, folder walks and countdown text. The
 * custom-extension list is a text file that is read, normalized line by line, merged with new
 * input and written back sorted. EXIF dates are read from three tags in a fixed order and written
 * back by re-encoding the image to a temporary JPEG, which is then copied over the source. Size
 * and date formatters write text that the sort-key functions parse back, so each formatter and its
 * parser must keep the same format. TriStateListViewSortController keeps a baseline row order
 * taken by ResetBaseline, and each column click reorders the list relative to that baseline.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text.Json;



namespace MyMultiTool
{
    public partial class MainForm : Form
    {
		
        private TabPage CreatePercentTab()
        {
            TabPage percentTab = new TabPage(T("Проценти"));
			percentTab.BackColor = Color.FromArgb(45, 45, 45);
			percentTab.Name = "Percent";

            ComboBox modeSelector = new ComboBox
            {
                Location = new Point(20, 20), Width = 320,
                DropDownStyle = ComboBoxStyle.DropDownList,
                Font = new Font("Segoe UI", 10F)
            };
            // The order of these three items fixes the mode indices used below: indices 0 and 1
            // use both X and Y, and index 2 uses X only.
            RegisterLocalizedComboItems(modeSelector, new string[] { "Колко е X% от числото Y?", "Колко процента е X от Y?", "Колко процента е ДДС при X -> Y?" });

            Label lX = new Label { Text = "X:", Location = new Point(20, 75), AutoSize = true };
            TextBox inputX = new TextBox { 
                Location = new Point(45, 70), Width = 100, Font = inputFont,
                BackColor = Color.FromArgb(60, 60, 60), ForeColor = Color.White, BorderStyle = BorderStyle.FixedSingle
            };

            Label lY = new Label { Text = "Y:", Location = new Point(165, 75), AutoSize = true };
            TextBox inputY = new TextBox { 
                Location = new Point(195, 70), Width = 100, Font = inputFont,
                BackColor = Color.FromArgb(60, 60, 60), ForeColor = Color.White, BorderStyle = BorderStyle.FixedSingle
            };

            Button btn = new Button { Text = T("ИЗЧИСЛИ"), Location = new Point(20, 135), Size = new Size(275, StandardButtonHeight), BackColor = Color.Chocolate };
			btn.FlatStyle = FlatStyle.Flat;

            Label res = new Label { Text = T("Резултат: --"), Location = new Point(20, 210), AutoSize = true, Font = resultFont, ForeColor = Color.LawnGreen };



            // Вътрешен кеш за последния резултат, за да се показва
            string lastPercentResult = "";

            // Y is hidden only for index 2. Any other index, including -1 when nothing is
            // selected, leaves Y visible.
            void UpdateModeInputs()
            {
                inputY.Visible = (modeSelector.SelectedIndex != 2);
            }

            modeSelector.SelectedIndexChanged += (s, e) =>
            {
                UpdateModeInputs();
            };
            // Първичен режим: скриваме Y според избора
            UpdateModeInputs();

            // This handler runs for a button click and, through BindEnterToButton, for Enter in
            // either box or in the mode list.
            btn.Click += (s, e) =>
            {
                double x = 0, y = 0;
                // Y is checked for emptiness and parsed only when the index is below 2, so in mode
                // 2 y stays 0. double.TryParse here uses the current culture. An index of -1
                // passes the same checks as modes 0 and 1, matches no case in the switch, and
                // leaves result at 0.
                if ((modeSelector.SelectedIndex < 2 && inputY.Text.Trim() == "") || (inputX.Text.Trim() == "") ||
                    !double.TryParse(inputX.Text.Trim(), out x) ||
                    ((modeSelector.SelectedIndex < 2) && !double.TryParse(inputY.Text.Trim(), out y)))
                {
                    res.Text = T("Резултат: Невалиден вход!");
                    res.ForeColor = Color.Red;
                    return;
                }

               


                double result = 0;

                switch (modeSelector.SelectedIndex)
                {
                    case 0:
                        result = y * (x / 100.0);
                        // Example: X=15 and Y=200 give 200 * (15 / 100) = 30. lastPercentResult
                        // keeps the whole formula with its numbers. The label set below shows only
                        // the number.
                        lastPercentResult = $"{y} * ({x} / 100) = {y * (x / 100.0):#.############}";
                        break;
                    case 1:
                        // Example: X=30 and Y=200 give (30 / 200) * 100 = 15. Y=0 does not throw,
                        // because double division yields infinity or NaN, which is then formatted.
                        result = (x / y) * 100.0;
                        lastPercentResult = $"({x} / {y}) * 100 = {(x / y) * 100.0:#.############}";
                        break;
                    case 2:
                        // Only X is read. Example: X=20 gives 20 / 1.2 = 16.666…, and multiplying
                        // by 20 / 100 gives 3.333…, the part of a gross amount of 20 that a 20%
                        // rate accounts for.
                        result = (x / (1 + x / 100.0)) * x / 100.0;
                        lastPercentResult = $"({x} / (1 + {x} / 100)) * {x} / 100 = {(x / (1 + x / 100.0)) * x / 100.0:#.############}";
                        break;
                }

                // The custom format prints up to twelve decimals and drops trailing zeros. Because
                // it has no required digit, 0.5 prints as ".5" and 0 prints as an empty string.
                res.Text = TF("Резултат: {0}", result.ToString("#.############"));
                res.ForeColor = Color.LawnGreen;
            };

            BindEnterToButton(inputX, btn);
            BindEnterToButton(inputY, btn);
            BindEnterToButton(modeSelector, btn);


            RegisterLocalizedText(percentTab, "Проценти");
            RegisterLocalizedText(btn, "ИЗЧИСЛИ");

            // This runs on a language change. It rebuilds the label from lastPercentResult, so the
            // last successful calculation comes back with its full formula, or the placeholder
            // shows if there has been none.
            localizationRefreshers.Add(() => { res.Text = lastPercentResult == "" ? T("Резултат: --") : TF("Резултат: {0}", lastPercentResult); });

            percentTab.Controls.AddRange(new Control[] { modeSelector, lX, inputX, lY, inputY, btn, res });
            return percentTab;
        }

        /// <summary>
        /// Enter in the control clicks the button. The key press is suppressed so a single-line
        /// box does not ding.
        /// </summary>
        private static void BindEnterToButton(Control control, Button button)
        {
            // The handler is added and never removed, so binding the same control twice makes one
            // Enter click the button twice.
            control.KeyDown += (_, e) =>
            {
                if (e.KeyCode != Keys.Enter)
                    return;
                e.Handled = true;
                e.SuppressKeyPress = true;
                button.PerformClick();
            };
        }
		
		
		
		
		
        // Known Folder IDs / CLSIDs
        private static readonly Guid FOLDERID_Desktop    = new Guid("B4BFCC3A-DB2C-424C-B029-7FE99A87C641");
        private static readonly Guid FOLDERID_Documents  = new Guid("FDD39AD0-238F-46AF-ADB4-6C85480369C7");
        private static readonly Guid FOLDERID_Downloads  = new Guid("374DE290-123F-4565-9164-39C4925E467B");
        private static readonly Guid FOLDERID_Pictures   = new Guid("33E28130-4E1E-4676-835A-98395C3BC3BB");
        private static readonly Guid FOLDERID_Music      = new Guid("4BD8D571-6D19-48D3-BE97-422220080E43");
        private static readonly Guid FOLDERID_Videos     = new Guid("18989B1D-99B5-455B-841C-AB7C74E4DDFC");

        /// <summary>
        /// This is a shell class ID rather than a known-folder ID. GetShellDisplayStringFromClsid
        /// formats ids of this kind.
        /// </summary>
        private static readonly Guid CLSID_ThisPC        = new Guid("20D04FE0-3AEA-1069-A2D8-08002B30309D");


		
		
		
		
		
        /// <summary>
        /// Creates the custom-extension data file as empty if it is missing. Any failure is
        /// swallowed, so callers must still handle a file that does not exist or cannot be read.
        /// </summary>
        private void EnsureCustomFileDateDataFileExists()
        {
            try
            {
                
                if (!File.Exists(customFileDateDontChangeFilePath))
                {
                    File.WriteAllText(customFileDateDontChangeFilePath, "", Encoding.UTF8);
                }
            }
            catch
            {
                
            }
        }
		
        /// <summary>
        /// Turns one user-entered extension into the "*.ext" form, or returns null for blanks,
        /// comments and anything unusable. Example: ` "*.JPG" ` is trimmed, unquoted, stripped of
        /// "*" and ".", and returns "*.jpg".
        /// </summary>
        internal static string? NormalizeCustomExtension(string raw)
        {
            
            string s = raw.Trim();
            if (s.Length == 0) return null;

            
            if (s.StartsWith("#")) return null;

            
            s = s.Trim().Trim('"', '\'');

            
            while (s.StartsWith("*")) s = s.Substring(1);

            
            // Only one leading dot is removed here. Any dots that remain are handled by the
            // last-dot step below.
            if (s.StartsWith(".")) s = s.Substring(1);

            
            if (s.StartsWith("\\") || s.StartsWith("/")) return null;

            // в случай на "дупедупе.txt" → взимаме само частта след последната точка
            int lastDot = s.LastIndexOf('.');
            // Example: "photo.backup.PNG" keeps only "PNG", so the final result is "*.png".
            if (lastDot >= 0) s = s.Substring(lastDot + 1);

            
            s = s.Trim();
            if (s.Length == 0) return null;
			
            // не разрешаваме wildcards/path символи в amask
            if (s.IndexOfAny(new[] { '\\', '/', ':', '*', '?', '<', '>', '|' }) >= 0) return null;

            // Returns the "*.ext" form. NormalizeExclusionExtension returns ".ext", which is the
            // form ExtensionMatchesExclusions compares against.
            return "*." + s.ToLowerInvariant();
        }
        /// <summary>
        /// Merges new extensions into the data file. Existing lines and the new input go through
        /// NormalizeCustomExtension, duplicates are collapsed, and the file is rewritten.
        /// </summary>
        private void AppendCustomExtensionsToFile(string rawInput)
        {
		
            if (string.IsNullOrWhiteSpace(rawInput)) return;
            
            EnsureCustomFileDateDataFileExists();

            
            // Because the set ignores case, "*.JPG" and "*.jpg" count as one entry, although
            // normalization already lowercases them.
            HashSet<string> set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            
            try
            {
                // Lines written earlier are already in "*.ext" form, and they pass through
                // NormalizeCustomExtension unchanged.
                string[] lines = File.ReadAllLines(customFileDateDontChangeFilePath, Encoding.UTF8);
                foreach (string line in lines)
                {
                    string? ext = NormalizeCustomExtension(line);
                    if (ext != null) set.Add(ext);
                }
            }
            catch
            {
                // ако файла е прехвърлен или не се вижда от ОС или друго - просто започваме отначало
            }

            // Добавяме новите (разделени с , ; или интервал)
            char[] seps = new char[] { ';', ',', ' ', '\t', '\r', '\n' };
            // Example: "jpg, .PNG;*.gif" splits into three parts that normalize to "*.jpg",
            // "*.png" and "*.gif".
            string[] parts = rawInput.Split(seps, StringSplitOptions.RemoveEmptyEntries);

            foreach (string p in parts)
            {
                string? ext = NormalizeCustomExtension(p);
                if (ext != null) set.Add(ext);
            }

            
            try
            {
                // The rewrite holds only the normalized set, so comment lines and invalid lines
                // from the old file are not kept. If the read above failed, the file ends up with
                // only the new entries.
                string[] sorted = set.OrderBy(s => s).ToArray();
                File.WriteAllLines(customFileDateDontChangeFilePath, sorted, Encoding.UTF8);
            }
            catch
            {
                // неуспех при запис не трябва да крашва UI-то
            }
        }
		
        /// <summary>
        /// Returns the file-pane sort key for a column: string for Name and Type, long bytes for
        /// Size, and DateTime for Date. Each column always yields one key type, so the comparer in
        /// TriStateListViewSortController compares like with like.
        /// </summary>
        internal static IComparable GetListViewSortKey(int col, ListViewItem it)
        {
            if (col == 0) return it.Text ?? "";

            if (col == 1)
            {
                // Големина: string → long байтове; unknown → -1
                string s = "";
                try { s = (it.SubItems.Count > 1 ? it.SubItems[1].Text : "") ?? ""; } catch { s = ""; }
                // In ascending order, -1 puts sizes that cannot be parsed before "0 B".
                return TryParseSizeToBytes(s) ?? -1L;
            }

            if (col == 2)
            {
                // Разширение: string asc/desc
                try { return (it.SubItems.Count > 2 ? it.SubItems[2].Text : "") ?? ""; } catch { return ""; }
            }

            if (col == 3)
            {
                // Дата на промяна: строго dd.MM.yyyy HH:mm
                string s = "";
                try { s = (it.SubItems.Count > 3 ? it.SubItems[3].Text : "") ?? ""; } catch { s = ""; }
                // The exact format must match FormatExplorerDateTime; any other text sorts as
                // MinValue.
                if (DateTime.TryParseExact(s.Trim(), "dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dt))
                    return dt;
                // MinValue puts rows whose date text cannot be parsed before all real dates in
                // ascending order.
                return DateTime.MinValue;
            }

            // fallback: string
            try { return (it.SubItems.Count > col ? it.SubItems[col].Text : "") ?? ""; } catch { return ""; }
        }

        /// <summary>
        /// Same idea as GetListViewSortKey, but with the Mini Explorer column order: Name, Date,
        /// Type, Size.
        /// </summary>
        internal static IComparable GetMiniExplorerSortKey(int col, ListViewItem it)
        {
            if (col == 0) return it.Text ?? "";

            if (col == 1)
            {
                // Дата на промяна: DateTime asc/desc; invalid -> DateTime.MinValue
                string s = "";
                try { s = (it.SubItems.Count > 1 ? it.SubItems[1].Text : "") ?? ""; } catch { s = ""; }
                // The date text is parsed leniently with the current culture first and the
                // invariant culture second. Text that fails both sorts as MinValue.
                if (DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime dt))
                    return dt;
                // fallback to InvariantCulture if runtime locale changed
                if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                    return dt;

                return DateTime.MinValue;
            }

            if (col == 2)
            {
                // Тип: string asc/desc
                try { return (it.SubItems.Count > 2 ? it.SubItems[2].Text : "") ?? ""; } catch { return ""; }
            }

            if (col == 3)
            {
                // Размер: long => bytes; unknown => -1
                string s = "";
                try { s = (it.SubItems.Count > 3 ? it.SubItems[3].Text : "") ?? ""; } catch { s = ""; }
                // Unparseable sizes sort as -1, below any real size, just as in the file pane.
                return TryParseSizeToBytes(s) ?? -1L;
            }

            // fallback: string
            try { return (it.SubItems.Count > col ? it.SubItems[col].Text : "") ?? ""; } catch { return ""; }
        }
        /// <summary>
        /// Divides by 1024 at each step and stops at GB. Example: 1536 gives "1.5 KB" (with a comma
        /// in cultures that use one), and 5 TB gives "5120.0 GB".
        /// </summary>
        internal static string FormatBytes(long bytes)
        {
            if (bytes < 1024) return $"{bytes} B";
            double kb = bytes / 1024.0;
            if (kb < 1024) return $"{kb:F1} KB";
            double mb = kb / 1024.0;
            if (mb < 1024) return $"{mb:F1} MB";
            double gb = mb / 1024.0;
            return $"{gb:F1} GB";
        }

        /// <summary>
        /// GetListViewSortKey parses exactly this format, so changing one requires changing the
        /// other.
        /// </summary>
        internal static string FormatExplorerDateTime(DateTime dt)
        {
            // Пример: 27.02.2025 11:15
            return dt.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns true when either flag is set, or both.
        /// </summary>
        internal static bool IsHiddenOrSystem(FileAttributes a)
        {
            return (a & (FileAttributes.Hidden | FileAttributes.System)) != 0;
        }

        /// <summary>
        /// Returns the first path in the startup folder named "Custom File Date d.M.yyyy (n).txt"
        /// that does not exist yet, with n counting up from 1. Day and month have no leading zeros.
        /// </summary>
        internal static string BuildCustomFileDateLogFilePath(DateTime nowLocal)
        {
		    
            // Съкратено до d.M.yyyy (без водещи нули)
            string dateToken = $"{nowLocal.Day}.{nowLocal.Month}.{nowLocal.Year}";
            string baseName = "Custom File Date " + dateToken;

            
            // Няма смисъл от предишна ситуация какво е било, за това няма да записваме в същия файл
            for (int i = 1; i <= 9999; i++)
            {
                // Each run gets a new numbered file, so a log from the same day is never appended
                // to.
                string fileName = baseName + $" ({i}).txt";
                string candidatePath = Path.Combine(Application.StartupPath, fileName);

                
                if (!File.Exists(candidatePath))
                    return candidatePath;
            }

            
            // If all 9999 names are taken, the last name is returned even though that file exists.
            return Path.Combine(Application.StartupPath, baseName + " (9999).txt");
        }

		
        /// <summary>
        /// Like NormalizeCustomExtension, but returns the ".ext" form that
        /// ExtensionMatchesExclusions compares against, or null for blanks, comments and invalid
        /// text.
        /// </summary>
        internal static string? NormalizeExclusionExtension(string raw)
        {
           
            string s = raw.Trim();
            if (s.Length == 0) return null;
            
            if (s.StartsWith("#")) return null;

            
            s = s.Trim().Trim('"', '\'');
			
            // Искаме да работим САМО с amask-вида "*.ext".
            // Но позволяваме копирани редове формат като:
            // - "*.mkv"
            // - "* . mkv"   (ако някой ги е "ред"ил с разстояния)
            //
            // 1) ако целият низ е "*.ext" -> извади точно 2 символа
            if (s.StartsWith("*."))
            {
                // Example: "*.MKV" becomes "MKV" here and ".mkv" at the end.
                s = s.Substring(2);
            }
            else
            {
                // 2) ако има начеса "*" (и евентуални интервали между * и .) -> махай ги
                // (acceptable reformating: "* .mkv")
                while (s.StartsWith("*")) s = s.Substring(1);

                // Example: "* .mkv" loses the "*" and becomes " .mkv". That text does not start
                // with a dot, so the last-dot step below reduces it to "mkv".
                if (s.StartsWith(".")) s = s.Substring(1);
            }

            
            int lastDot = s.LastIndexOf('.');
            // Example: "video.final.mkv" keeps only "mkv".
            if (lastDot >= 0) s = s.Substring(lastDot + 1);

            
            s = s.Trim();
            if (s.Length == 0) return null;
            
            // не разрешаваме wildcards/path символи в amask
            if (s.IndexOfAny(new[] { '\\', '/', ':', '*', '?', '<', '>', '|' }) >= 0) return null;

            
            return "." + s.ToLowerInvariant();
        }

        /// <summary>
        /// Path.GetExtension returns the last extension with its dot, for example ".gz" for
        /// "archive.tar.gz". It is lowercased to match the lowercase ".ext" entries that
        /// NormalizeExclusionExtension produces.
        /// </summary>
        internal static bool ExtensionMatchesExclusions(string path, HashSet<string> excluded)
        {
            if (excluded.Count == 0) return false;

            string ext = Path.GetExtension(path) ?? "";
            if (ext.Length == 0) return false; // без разширение не "съвпада" с list-а

            return excluded.Contains(ext.ToLowerInvariant());
        }

        /// <summary>
        /// GDI+ offers no public PropertyItem constructor, so an item taken from the image is
        /// reused as a template. An image with no property items therefore cannot receive a new
        /// tag, and the method returns false.
        /// </summary>
        internal static bool TrySetPropertyItem(System.Drawing.Image img, int id, byte[] value)
        {
            try
            {
                // Трябва да имаме PropertyItems. Reusing-ваме съществуващ PropertyItem обект.
                // Ако по някаква причина PropertyItems е празен - бием по-рано (тази функция е best-effort).
                if (img.PropertyItems == null || img.PropertyItems.Length == 0) return false;

                System.Drawing.Imaging.PropertyItem pi = img.PropertyItems[0];

                // Важно: ID, Type, Len, Value трябва да са консистентни.
                pi.Id = id;
                // The caller's bytes must already end in a NUL, because Len is the byte count
                // including that terminator.
                pi.Type = 2; // EXIF/PropertyItem ASCII
                pi.Len = value.Length;   // включително NUL
                pi.Value = value;

                img.SetPropertyItem(pi);
                return true;
            }
            catch
            {
                // На някои файлове (например нестандартни/корумпирани EXIF блокове)
                // SetPropertyItem може да хвърли.
                // Това е expected soft-fail: вместо crash, връщаме false.
                return false;
            }
        }

        /// <summary>
        /// Compares calendar fields down to the second, so milliseconds, ticks and DateTimeKind are
        /// ignored.
        /// </summary>
        internal static bool DateTimesEqualSeconds(DateTime a, DateTime b)
        {
            return a.Year == b.Year && a.Month == b.Month && a.Day == b.Day &&
                   a.Hour == b.Hour && a.Minute == b.Minute && a.Second == b.Second;
        }

        /// <summary>
        /// Reads the first of DateTimeOriginal, DateTime and DateTimeDigitized that is present and
        /// parses it as an EXIF timestamp. Any failure to open, decode or parse returns false with
        /// dt left at default.
        /// </summary>
        internal static bool TryReadExifDateTimeOriginal(string path, out DateTime dt)
        {
            dt = default(DateTime);

            try
            {
                // FileShare.ReadWrite: не заключва файла за писане.
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (System.Drawing.Image img = System.Drawing.Image.FromStream(fs, true, true)) // validateImageData=true
                {
                    // Първо DateTimeOriginal (36867), после fallback към
                    // 306 DateTime и 36868 DateTimeDigitized.
                    string? s = TryGetPropertyText(img, 36867);
                    if (s == null) s = TryGetPropertyText(img, 306);
                    if (s == null) s = TryGetPropertyText(img, 36868);

                    if (string.IsNullOrWhiteSpace(s)) return false;
                    s = s.Trim();

                    // EXIF формат: "yyyy:MM:dd HH:mm:ss"
                    DateTime parsed;
                    // Text that does not match this exact pattern, including a tag that holds only
                    // padding, fails here.
                    if (!DateTime.TryParseExact(s, "yyyy:MM:dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed))
                        return false;

                    // Няма timezone / local-utc conversion.
                    dt = DateTime.SpecifyKind(parsed, DateTimeKind.Unspecified);
                    // The returned kind is Unspecified, because EXIF dates carry no zone.
                    return true;
                }
            }
            catch
            {
                // Умисленият “catch-all” тук е част от файловия контракт: read path-а
                // е best-effort. Неуспешни reads/parses не правят crash -> просто връщаме false.
            }

            return false;
        }

        /// <summary>
        /// Returns a tag's ASCII text, or null when the tag is missing, empty or unreadable.
        /// </summary>
        internal static string? TryGetPropertyText(System.Drawing.Image image, int id)
        {
            try
            {
                System.Drawing.Imaging.PropertyItem pi = null;
                try
                {
                    // GDI+ throws ArgumentException for a tag the image does not have, so a
                    // missing tag is caught here.
                    pi = image.GetPropertyItem(id);
                }
                catch
                {
                    // липсващ tag -> null
                    pi = null;
                }

                if (pi == null || pi.Value == null || pi.Value.Length == 0) return null;
             
				// Trailing NUL terminators and space padding are removed, so the result compares
				// equal to text formatted with the EXIF pattern.
				return Encoding.ASCII.GetString(pi.Value).TrimEnd('\0', ' ');       
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Writes one timestamp into the DateTime, DateTimeOriginal and DateTimeDigitized tags.
        /// Returns true only after the rewritten image has been copied over the source. Returns
        /// false both when nothing needed to change and when anything failed.
        /// </summary>
        internal static bool TrySetExifDateTimeOriginal(string path, DateTime dt)
        {
            try
            {
                string exifText = dt.ToString("yyyy:MM:dd HH:mm:ss", CultureInfo.InvariantCulture);
                // The EXIF pattern is 19 characters, so with the NUL the tag value is 20 bytes.
                byte[] bytes = Encoding.ASCII.GetBytes(exifText + "\0");

                // The temporary file sits beside the source with ".tmp" appended, so the final
                // copy stays on the same volume.
                string tmpPath = path + ".tmp";

                // FileShare.ReadWrite: не заключва файла за писане
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (System.Drawing.Image img = System.Drawing.Image.FromStream(fs, true, true))
                {
                    // 1) Вземаме СЪЩЕСТВУВАЩИТЕ EXIF стойности като string-repr
                    string? dtModified = TryGetPropertyText(img, 306);
                    string? dtOriginal = TryGetPropertyText(img, 36867);
                    string? dtDigitized = TryGetPropertyText(img, 36868);

                    // 2) Ако НИТО ЕДИН не е различен - НИЩО
                    if (string.Equals(dtModified, exifText, StringComparison.Ordinal) &&
                        string.Equals(dtOriginal, exifText, StringComparison.Ordinal) &&
                        string.Equals(dtDigitized, exifText, StringComparison.Ordinal))
                    {
                        // All three tags already hold the exact text, so the file is left
                        // untouched.
                        return false;
                    }

                    // 3) Ако прочетената EXIF дата вече съвпада до секунда - НИЩО
                    DateTime readBack;
                    // This opens the file a second time while fs is still open. Both opens read
                    // with FileShare.ReadWrite, so they do not block each other.
                    if (TryReadExifDateTimeOriginal(path, out readBack) && DateTimesEqualSeconds(readBack, dt))
                        return false;

                    // The save below runs once any tag is set. With none set, as in an image
                    // without property items, the file is not re-encoded.
                    bool tagSet = TrySetPropertyItem(img, 306,   bytes); // DateTime (LastModify)
                    tagSet |= TrySetPropertyItem(img, 36867, bytes); // DateTimeOriginal
                    tagSet |= TrySetPropertyItem(img, 36868, bytes); // DateTimeDigitized
                    if (!tagSet) return false;

                    ImageCodecInfo? jpegCodec = null;
                    EncoderParameters eps;

                    try
                    {
                        // Only the JPEG encoder is looked up, so the output is always JPEG,
                        // whatever format the source had.
                        foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
                        {
                            if (codec.FormatID == System.Drawing.Imaging.ImageFormat.Jpeg.Guid)
                            {
                                jpegCodec = codec;
                                break;
                            }
                        }
                    }
                    catch
                    {
                        jpegCodec = null;
                    }

                    if (jpegCodec == null) return false;

                    eps = new EncoderParameters(1);
                    try
                    {
                        // Saving re-encodes the image at quality 95, so pixel data passes through
                        // a lossy encode on every successful write.
                        eps.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 95L);
                        img.Save(tmpPath, jpegCodec, eps);
                    }
                    finally
                    {
                        
                        if (eps !=null) eps.Dispose();
                    }
                }

                
                try
                {
                    // The copy runs after the using block, so the source stream is closed before
                    // the source file is overwritten.
                    File.Copy(tmpPath, path, overwrite: true);
                }
                finally
                {
                    
                    // The temporary file is deleted whether or not the copy succeeded. A failed
                    // delete is ignored.
                    try { File.Delete(tmpPath); } catch { }
                }

                return true;
            }
            catch
            {
                
            }

            return false;
        }

        /// <summary>
        /// Walks the folder tree without recursion, using an explicit stack. The walk is lazy: each
        /// MoveNext advances it, and onDir runs just before each folder is yielded.
        /// </summary>
        internal static IEnumerable<string> EnumerateFoldersRecursive(string root, Action<string>? onDir = null)
        {
            Stack<string> stack = new Stack<string>();
            stack.Push(root);

            while (stack.Count > 0)
            {
                // Subfolders are popped in reverse listing order. Example: a root with A, B and C
                // yields the root, then C and its subtree, then B, then A.
                string dir = stack.Pop();

                // onDir - което ако хвърли (например някое неподходящо) - ние го catch-ваме (и не оправяме проблемите)
                try { onDir?.Invoke(dir); } catch { }

                // Each folder is yielded before its subfolders are listed. A folder that cannot be
                // listed is still yielded, but its children are skipped.
                yield return dir;

                // вземаме subdirs, за да не гърми целия поток of enumeration
                string[] subDirs = null;
                try { subDirs = Directory.GetDirectories(dir); } catch { }

                // Push - но - без рекурсия и без падане хард :D е на линия!
                if (subDirs != null)
                {
                    foreach (string sd in subDirs)
                        stack.Push(sd);
                }
            }
        }
		
        /// <summary>
        /// Same stack walk as EnumerateFoldersRecursive, but yields file paths. All files of a
        /// folder come out before any of its subfolders is visited.
        /// </summary>
        internal static IEnumerable<string> EnumerateFilesRecursive(string root, Action<string>? onDir = null)
        {
            Stack<string> stack = new Stack<string>();
            stack.Push(root);

            while (stack.Count > 0)
            {
                string dir = stack.Pop();

                // onDir - което ако хвърли (например някое неподходящо) - ние го catch-ваме (и не оправяме проблемите)
                try { onDir?.Invoke(dir); } catch { }

                // вземаме subdirs, за да не гърми целия поток of enumeration
                string[] subDirs = null;

                
                string[] files = null;

                // Both listings are taken before anything is yielded. A failure in either leaves
                // that array null, and that part is skipped.
                try { subDirs = Directory.GetDirectories(dir); } catch { }

                
                try { files = Directory.GetFiles(dir); } catch { }

                // Files first (ако ни го дава...)
                if (files != null)
                {
                    foreach (string f in files)
                        yield return f;
                }

                // After current folder files - push subdirectories
                if (subDirs != null)
                {
                    foreach (string sd in subDirs)
                        stack.Push(sd);
                }
            }
        }
		
        /// <summary>
        /// Gives a fixed message for UnauthorizedAccessException and passes any other exception's
        /// own message through.
        /// </summary>
        internal static string GetAccessDeniedAwareErrorText(Exception ex)
        {
            
            if (ex is UnauthorizedAccessException)
                return "Access denied (нямаш права за този файл/папка)";

            // Примери:
            // ArgumentException - некоректен path
            // IOException - стандартен IO сценарий
            return ex.Message;
        }

		
        /// <summary>
        /// Returns null when the folder path is empty, does not exist, or cannot be obtained.
        /// </summary>
        internal static string? TryGetSpecialFolderPath(Environment.SpecialFolder sf)
        {
            try
            {
                string p = Environment.GetFolderPath(sf);
                if (string.IsNullOrWhiteSpace(p)) return null;
                if (!Directory.Exists(p)) return null;
                return p;
            }
            catch
            {
                return null;
            }
        }
		
        /// <summary>
        /// Tries the known-folder lookup first, then "Downloads" under the user profile. Each
        /// result counts only if the directory exists, and null is returned when neither does.
        /// </summary>
        internal static string? GetDownloads()
        {
            // 1. Радваме се на shell API
            try
            {
                string p = TryGetKnownFolderPath(FOLDERID_Downloads);
                if (!string.IsNullOrWhiteSpace(p) && Directory.Exists(p))
                    return p;
            }
            catch
            {
            }

            // 2. Фалбек до традиционни пътища (при нужда)
            try
            {
                string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                if (!string.IsNullOrWhiteSpace(home))
                {
                    string p = Path.Combine(home, "Downloads");
                    if (Directory.Exists(p)) return p;
                }
            }
            catch
            {
            }

            return null;
        }
		
        /// <summary>
        /// The "D" format is 36 characters with hyphens and no braces, for example "&lt;kfid&gt;"
        /// followed by the bare GUID.
        /// </summary>
        internal static string GetKnownFolderGuidToken(Guid id)
        {
            // "<kfid>" + id.ToString("D")  => "<kfid>xxxxxxxx-xxxx-..."
            return "<kfid>" + id.ToString("D");
        }

        /// <summary>
        /// Unlike GetKnownFolderGuidToken, this form wraps the GUID in braces after the "shell:::"
        /// prefix.
        /// </summary>
        internal static string GetShellDisplayStringFromClsid(Guid clsid)
        {
            // Формат "shell:::{GUID}"
            return "shell:::{" + clsid.ToString("D") + "}";
        }
		
        /// <summary>
        /// Same steps as FormatBytes with one more tier, so 5 TB shows as "5.0 TB" instead of
        /// "5120.0 GB".
        /// </summary>
        internal static string FormatBytesUpToTerabytes(long bytes)
        {
            if (bytes < 1024) return $"{bytes} B";
            double kb = bytes / 1024.0;
            if (kb < 1024) return $"{kb:F1} KB";
            double mb = kb / 1024.0;
            if (mb < 1024) return $"{mb:F1} MB";
            double gb = mb / 1024.0;
            if (gb < 1024) return $"{gb:F1} GB";
            double tb = gb / 1024.0;
            return $"{tb:F1} TB";
        }

        /// <summary>
        /// Creates a tree node whose Tag is its path. A negative iconIndex leaves the tree's
        /// default image.
        /// </summary>
        internal static TreeNode CreateLazyTreeNode(string text, string path, int iconIndex)
        {
            var node = new TreeNode(text) { Tag = path };

            if (iconIndex >= 0)
            {
                node.ImageIndex = iconIndex;
                node.SelectedImageIndex = iconIndex;
            }

            // The placeholder child makes the expand glyph appear before the real children are
            // loaded. Code that expands the node must recognise the "__dummy" tag and replace the
            // placeholder.
            node.Nodes.Add(new TreeNode("") { Tag = "__dummy" });
            return node;
        }

        /// <summary>
        /// Searches only the given collection, not deeper levels, and compares paths ignoring case.
        /// Nodes whose Tag is not a string are skipped.
        /// </summary>
        internal static TreeNode? FindExistingTreeNodeByPath(TreeNodeCollection nodes, string path)
        {
            foreach (TreeNode n in nodes)
            {
                // Tag-ът е string path
                if (n.Tag is string s && s.Equals(path, StringComparison.OrdinalIgnoreCase))
                    return n;
            }
            return null;
        }
		
        /// <summary>
        /// Accepts only the exact "HH:MM:SS" form with two characters per field. Example:
        /// "01:30:05" gives 1, 30 and 5, while "1:30:05" has length 7 and is rejected.
        /// </summary>
        internal static bool TryParseCountdownHms(string? value, out int hours, out int minutes, out int seconds)
        {
            hours = 0; minutes = 0; seconds = 0;

            if (value == null) return false;
            if (value.Length != 8) return false;
            if (value[2] != ':' || value[5] != ':') return false;

            // Invariant, zero padded
            if (!int.TryParse(value.Substring(0, 2), NumberStyles.Integer, CultureInfo.InvariantCulture, out hours)) return false;
            if (!int.TryParse(value.Substring(3, 2), NumberStyles.Integer, CultureInfo.InvariantCulture, out minutes)) return false;
            if (!int.TryParse(value.Substring(6, 2), NumberStyles.Integer, CultureInfo.InvariantCulture, out seconds)) return false;

            // NumberStyles.Integer allows a sign, so "-1" parses and is then rejected here, while
            // "+5" passes as 5.
            if (hours < 0 || hours > 99) return false;
            if (minutes < 0 || minutes > 59) return false;
            if (seconds < 0 || seconds > 59) return false;

            return true;
        }

        /// <summary>
        /// Formats a remaining time as "HH:MM:SS". Negative spans show as "00:00:00", and hours are
        /// capped at 99.
        /// </summary>
        internal static string FormatCountdownHms(TimeSpan ts)
        {
            if (ts < TimeSpan.Zero) ts = TimeSpan.Zero;

            // Fractions of a second are dropped. Example: 3725.9 s becomes 3725, which formats as
            // "01:02:05".
            int totalSeconds = (int)Math.Floor(ts.TotalSeconds);
            int hh = totalSeconds / 3600;
            int mm = (totalSeconds % 3600) / 60;
            int ss = totalSeconds % 60;

            // Only the hours are clamped. For example, 100 hours formats as "99:00:00".
            hh = Math.Max(0, Math.Min(99, hh));
            return $"{hh:00}:{mm:00}:{ss:00}";
        }private sealed class WrapNumericUpDown : NumericUpDown
        {
            /// <summary>
            /// At Maximum, the up arrow wraps to Minimum instead of stopping.
            /// </summary>
            public override void UpButton()
            {
                if (Value >= Maximum)
                {
                    Value = Minimum;
                    return;
                }

                base.UpButton();
            }

            /// <summary>
            /// At Minimum, the down arrow wraps to Maximum, mirroring UpButton.
            /// </summary>
            public override void DownButton()
            {
                if (Value <= Minimum)
                {
                    Value = Maximum;
                    return;
                }

                base.DownButton();
            }
        }
        
        /// <summary>
        /// Subclasses one native window handle given to Attach and listens for left-button
        /// releases, so the owner can refresh the tab header's scroll buttons after each click.
        /// </summary>
        private sealed class TabHeaderUpDownHook : NativeWindow, IDisposable
        {
            private readonly MainForm owner;
            private readonly TabControl tabs;
            private IntPtr lastHandle = IntPtr.Zero;

            public TabHeaderUpDownHook(MainForm owner, TabControl tabs)
            {
                this.owner = owner;
                this.tabs = tabs;
            }

            public void Attach(IntPtr handle)
            {
                if (handle == IntPtr.Zero) return;

                // разрешаваме ре-аттач ако handle-ът се е сменил (или първият нож е бил неок)
                if (handle == lastHandle && Handle == handle)
                    return;

                // Only one handle is held at a time, so any earlier one is released before the new
                // one is assigned.
                if (Handle != IntPtr.Zero)
                    ReleaseHandle();

                lastHandle = handle;
                AssignHandle(handle);
            }

            protected override void WndProc(ref Message m)
            {
                // The base call runs first, so the control has handled the click before the
                // refresh below is queued.
                base.WndProc(ref m);

                // WM_LBUTTONUP (нуждаем се от актуализация когато button state-ът се сменя)
                const int WM_LBUTTONUP = 0x0202;
                if (m.Msg == WM_LBUTTONUP)
                {
                    try
                    {
                        // BeginInvoke defers the refresh until after the current message has been
                        // processed. An exception from queuing, such as an owner without a handle,
                        // is swallowed.
                        owner.BeginInvoke(new Action(() =>
                        {
                            owner.AdjustTabHeaderScrollButtons(tabs);
                            owner.ScheduleUpDownRedraw(lastHandle);
                        }));
                    }
                    catch { }
                }
            }

            /// <summary>
            /// Releases the subclassed handle. An error during the release is ignored.
            /// </summary>
            public void Dispose()
            {
                try
                {
                    if (Handle != IntPtr.Zero)
                        ReleaseHandle();
                }
                catch { }
            }
        }
        
        /// <summary>
        /// Draws the text of the items passed to the constructor in SystemColors.ControlText. All
        /// other items keep the base renderer's color.
        /// </summary>
        private sealed class KeepBlackMenuItemTextRenderer : ToolStripProfessionalRenderer
        {
            private readonly HashSet<ToolStripItem> menuItems;

            public KeepBlackMenuItemTextRenderer(params ToolStripItem[] menuItems)
            {
                // HashSet<ToolStripItem>: reference ключове vs item instances
                this.menuItems = new HashSet<ToolStripItem>(menuItems);
            }

            /// <summary>
            /// The color is changed before the base call, because the base call draws the text with
            /// e.TextColor.
            /// </summary>
            protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
            {
                // override base text color ако item-ът е сред избраните
                if (menuItems.Contains(e.Item))
                    e.TextColor = SystemColors.ControlText;

                base.OnRenderItemText(e);
            }
        }
        
        private sealed class DoubleBufferedListView : ListView
        {
            public DoubleBufferedListView()
            {
                // With OptimizedDoubleBuffer, painting goes to an off-screen buffer first, which
                // reduces flicker while rows change.
                DoubleBuffered = true;

                // WM_ERASEBKGND се игнорира -> по-малко трептене
                SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
                UpdateStyles();
            }
        }
        
        /// <summary>
        /// SW_HIDE and SW_SHOW are the nCmdShow values passed to ShowWindow.
        /// </summary>
        private static class NativeMethods
        {
            internal const int SW_HIDE = 0;
            internal const int SW_SHOW = 5;

            [DllImport("user32.dll")]
            internal static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

            [DllImport("user32.dll")]
            internal static extern bool InvalidateRect(IntPtr hWnd, IntPtr lpRect, bool bErase);

            /// <summary>
            /// A ListView's column-header height in pixels, 0 when unknown.
            /// </summary>
            internal static int GetHeaderHeight(IntPtr listHandle)
            {
                // Locate the ListView column header bounds in list-local coordinates.
                try
                {
                    // GetWindowRect gives screen coordinates, but only the height is used, so the
                    // offset between screen and list coordinates does not matter.
                    var hHeader = FindWindowEx(listHandle, IntPtr.Zero, "SysHeader32", null);
                    if (hHeader != IntPtr.Zero && GetWindowRect(hHeader, out var w))
                    {
                        // Height only is all we need.
                        var h = (w.Bottom - w.Top);
                        // A negative height is clamped to 0.
                        if (h < 0) h = 0;
                        return h;
                    }
                }
                catch { }
                // Where the header is no native window (Mono draws its own), the first row starts
                // right below it.
                try
                {
                    // This fallback needs at least one row. An empty list without a native header
                    // returns 0.
                    if (Control.FromHandle(listHandle) is ListView list && list.Items.Count > 0)
                        return Math.Max(0, list.GetItemRect(0).Top);
                }
                catch { }
                return 0;
            }
        }

        /// <summary>
        /// Parses the sizes FormatBytes and FormatBytesUpToTerabytes write ("512 B",
        /// "1.5 KB", "2,0 GB"); the number is read in the current culture first, as they write it,
        /// then in the invariant one. Null when the text is no such size.
        /// </summary>
        internal static long? TryParseSizeToBytes(string? text)
        {
            // Splits the text into exactly two parts: a number and a unit.
            if (string.IsNullOrWhiteSpace(text)) return null;
            string[] parts = text!.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2) return null;

            string[] units = { "B", "KB", "MB", "GB", "TB" };
            // The unit's index in the array is its power of 1024, for example KB is 1 and GB is 3.
            int power = Array.FindIndex(units, u => u.Equals(parts[1], StringComparison.OrdinalIgnoreCase));
            if (power < 0) return null;

            if (!double.TryParse(parts[0], NumberStyles.Float, CultureInfo.CurrentCulture, out double value) &&
                !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return null;
            // Example: "1.5 KB" gives 1.5 * 1024 = 1536. Because the formatters round to one
            // decimal, a 1500-byte file also reads back as 1536, so this value is only good enough
            // for ordering.
            return (long)Math.Round(value * Math.Pow(1024, power));
        }

        /// <summary>
        /// Mini Explorer columns are Name, Date modified, Type, Size; nothing is pinned.
        /// </summary>
        private TriStateListViewSortController AttachMiniExplorerTriStateSorting(ListView list)
        {
            // Folders are rows whose Tag is the path of an existing directory. Directory.Exists
            // returns false for a null Tag, and this check touches the disk once for every row on
            // every sort.
            return new TriStateListViewSortController(list, _ => false, it => Directory.Exists(it.Tag as string), GetMiniExplorerSortKey);
        }

        /// <summary>
        /// File-pane columns are Name, Size, Type, Date; isPinnedTop marks the ".." up row.
        /// </summary>
        private TriStateListViewSortController AttachFileBrowserTriStateSorting(ListView list, Func<ListViewItem, bool> isPinnedTop)
        {
            // Same as AttachMiniExplorerTriStateSorting, but with the file-pane key function and a
            // caller-supplied pinned-row test.
            return new TriStateListViewSortController(list, isPinnedTop, it => Directory.Exists(it.Tag as string), GetListViewSortKey);
        }

        private sealed partial class TriStateListViewSortController
        {
            /// <summary>
            /// list is the ListView being sorted, and the three delegates decide pinning, the
            /// folder group and the key for a row.
            /// </summary>
            private readonly ListView list;
            private readonly Func<ListViewItem, bool> isPinnedTop;
            private readonly Func<ListViewItem, bool> isFolder;
            private readonly Func<int, ListViewItem, IComparable> getKey;

            /// <summary>
            /// sortMode and sortColumn are the current sort state. sortColumn is -1 when no column
            /// sort is active.
            /// </summary>
            private int sortMode;
            private int sortColumn = -1;

            /// <summary>
            /// The baseline rows and their original indexes are the order that mode 0 restores.
            /// ResetBaseline replaces both together.
            /// </summary>
            private List<ListViewItem> baselineItems = new List<ListViewItem>();
            private Dictionary<ListViewItem, int> baselineIndex = new Dictionary<ListViewItem, int>();

            public TriStateListViewSortController(ListView list,
                Func<ListViewItem, bool> isPinnedTop,
                Func<ListViewItem, bool> isFolder,
                Func<int, ListViewItem, IComparable> getKey)
            {
                this.list = list;
                this.isPinnedTop = isPinnedTop;
                this.isFolder = isFolder;
                this.getKey = getKey;

                // The controller subscribes to ColumnClick itself, so creating it is enough to
                // enable sorting on that list.
                list.ColumnClick += (s, e) => { OnColumnClick(e.Column); };
            }

            /// <summary>
            /// Takes the current row order as the original one that the third click returns to,
            /// and clears the column sort, since the list now shows that order.
            /// </summary>
            public void ResetBaseline()
            {
                // This must be called after the list is refilled. Otherwise, new rows have no
                // baseline index and are placed last.
                baselineItems = list.Items.Cast<ListViewItem>().ToList();
                baselineIndex = new Dictionary<ListViewItem, int>();
                for (int i = 0; i < baselineItems.Count; i++)
                    baselineIndex[baselineItems[i]] = i;
                sortColumn = -1;
                sortMode = 0;
            }

            /// <summary>
            /// sortMode cycles 0 (original), 1 (ascending), 2 (descending); a new column starts
            /// at ascending.
            /// </summary>
            public void OnColumnClick(int column)
            {
                // Example: clicking Name three times gives ascending, then descending, then the
                // original order. Clicking Size afterwards starts again at ascending.
                if (column != sortColumn)
                {
                    sortColumn = column;
                    sortMode = 1;
                }
                else
                {
                    // The modulo makes the mode cycle 1, 2, 0 and back to 1.
                    sortMode = (sortMode + 1) % 3;
                }

                // Rows added after the last ResetBaseline have no original place and go last
                // within their group.
                var rows = list.Items.Cast<ListViewItem>()
                    .Select(it => new
                    {
                        Item = it,
                        Pinned = isPinnedTop(it),
                        Folder = isFolder(it),
                        Key = sortMode == 0 ? null : getKey(column, it),
                        Base = baselineIndex.TryGetValue(it, out int b) ? b : int.MaxValue
                    })
                    .ToList();

                // Each row's key is computed once, before sorting. The comparison puts pinned rows
                // first, then folders before files, then compares keys, and falls back to the
                // baseline index.
                rows.Sort((a, b) =>
                {
                    // Pinned rows keep their original order at the top in every mode.
                    if (a.Pinned != b.Pinned) return a.Pinned ? -1 : 1;
                    // In mode 0, rows that are not pinned are still compared only by their
                    // baseline index, so folders are not grouped separately.
                    if (a.Pinned || sortMode == 0) return a.Base.CompareTo(b.Base);
                    // Folders stay above files in descending order too, because only the key
                    // comparison is reversed.
                    if (a.Folder != b.Folder) return a.Folder ? -1 : 1;
                    // String keys are compared by current culture ignoring case. Size and date
                    // keys use their own CompareTo.
                    int c = a.Key is string sa && b.Key is string sb
                        ? string.Compare(sa, sb, StringComparison.CurrentCultureIgnoreCase)
                        : a.Key!.CompareTo(b.Key);
                    // Only the key comparison is reversed, so ties still fall back to the baseline
                    // index in ascending order.
                    if (sortMode == 2) c = -c;
                    // Equal keys fall back to the original order, so the sort is stable.
                    return c != 0 ? c : a.Base.CompareTo(b.Base);
                });

                // Removing rows can drop their selection, so it is put back afterwards.
                var selected = list.SelectedItems.Cast<ListViewItem>().ToList();
                // The focused item is captured before the rows are removed, so focus can be
                // restored together with the selection.
                ListViewItem? focused = list.FocusedItem;
                list.BeginUpdate();
                try
                {
                    // Clearing and re-adding rows inside BeginUpdate and EndUpdate avoids a redraw
                    // for each row. The finally block makes sure EndUpdate runs even if re-adding
                    // fails.
                    list.Items.Clear();
                    list.Items.AddRange(rows.Select(r => r.Item).ToArray());
                    foreach (var it in selected)
                        it.Selected = true;
                    if (focused != null)
                        focused.Focused = true;
                }
                finally
                {
                    list.EndUpdate();
                }
            }
        }		
		

    }
}
