/*
 * Builds the application's main window: a fixed-size dark form with a menu bar, a tray icon and
 * twelve tabs, whose settings live as key=value lines in settings.txt beside the executable. The
 * constructor loads settings first and then builds menus whose check marks come from those fields.
 * It attaches handlers that write each later change back through SaveSettings, but only once
 * MainForm_Load has set settingsLoaded. Each fixed text is registered with a refresher so that
 * SetLanguage can rewrite them all at once. Closing runs through MainForm_FormClosing, which hides
 * the window to the tray, asks for confirmation, or records the selected tab, saves settings and
 * stops clipboard logging and any running transfer. The tab strip's native scroll arrows are shown
 * only while its headers overflow.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.Versioning;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace MyMultiTool
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Kept in AppContext.BaseDirectory, so the settings file sits next to the executable no
        /// matter what the working directory is at start.
        /// </summary>
        private readonly string settingsFile = Path.Combine(AppContext.BaseDirectory, "settings.txt");

        /// <summary>
        /// Shared fonts for input boxes and result displays; the tabs built by the Create...Tab
        /// methods can use them.
        /// </summary>
        private Font inputFont = new Font("Segoe UI", 12f);
        private Font resultFont = new Font("Segoe UI", 16f, FontStyle.Regular);

        /// <summary>
        /// True means one click opens an entry in the file browser. The Settings menu shows the
        /// inverse as "Двоен-клик за отваряне", so this field and that item's check mark are always
        /// opposites, and they are kept in step both in LoadSettings and in the item's handler.
        /// </summary>
        private bool fileBrowserSingleClickOpenEnabled = true;

        // Window state memory (non-fullscreen)
        private Point lastNormalLocation = new Point(0, 0);
        /// <summary>
        /// Saved as the WindowBounds setting. A zero width or height means no place has been
        /// recorded yet, and MainForm_Load then leaves the start position centred.
        /// </summary>
        private Size lastNormalSize = new Size(0, 0);

        // Custom File Date (folder create/save date)
        private bool customFileDateSetCreated = true;
        /// <summary>
        /// Which of the three file timestamps the Custom File Date tab writes; each is toggled by
        /// its own item under "Промени".
        /// </summary>
        private bool customFileDateSetModified = true;
        private bool customFileDateSetAccessed = true;

        /// <summary>
        /// Which targets the Custom File Date tab touches: the chosen folder itself, its
        /// subfolders, its files and JPEG EXIF data. All four are saved under their own keys in
        /// BoolSettings.
        /// </summary>
        private bool customFileDateSetFolder = true;
        private bool customFileDateSetSubfolders = true;
        private bool customFileDateSetFiles = true;
        private bool customFileDateSetExif = true;

        /// <summary>
        /// Which parts of the entered date and time are applied, one flag per item under "Избери";
        /// each is saved through BoolSettings.
        /// </summary>
        private bool customFileDatePartDay = true;
        private bool customFileDatePartMonth = true;
        private bool customFileDatePartYear = true;
        private bool customFileDatePartHour = true;
        private bool customFileDatePartMin = true;
        private bool customFileDatePartSec = true;

        /// <summary>
        /// Defaults to on; it is not among the keys in BoolSettings, so it is not read from or
        /// written to settings.txt.
        /// </summary>
        private bool customFileDateSaveLogEnabled = true;

        // Custom File Date - last SAVED date & time (for quick restore)
        private DateTime customFileDateSavedDateTime = DateTime.MinValue;

        // Custom File Date - "Не променяй" / "Don't change" rule file
        private readonly string customFileDateDontChangeFilePath = Path.Combine(AppContext.BaseDirectory, "Don't change.txt");

        // =====================================================================
        // CLIPBOARD LOG TAB
        // =====================================================================
        private DateTime clipboardLastTimestamp = DateTime.MinValue;

        // Clipboard log state
        private DateTime clipboardLogDate = DateTime.MinValue;
        /// <summary>
        /// Empty until clipboard logging picks a file; it is paired with clipboardLogDate.
        /// </summary>
        private string clipboardLogFilePath = "";

        /// <summary>
        /// Entries held for the clipboard log, paired with a set of the texts already seen.
        /// </summary>
        private readonly List<ClipboardLogEntry> clipboardEntries = new List<ClipboardLogEntry>();
        /// <summary>
        /// Ordinal comparison, so two texts that differ only in case or in culture-equal characters
        /// count as distinct entries.
        /// </summary>
        private readonly HashSet<string> clipboardSeenTexts = new HashSet<string>(StringComparer.Ordinal);

        // =====================================================================
        // FILE TRANSFER TAB
        // =====================================================================

        private string fileTransferStateFile = "file_transfer_queue.json";

        /// <summary>
        /// The transfer queue and its counters are shared with the transfer work; the Изчисти
        /// handler changes them only while holding fileTransferLock.
        /// </summary>
        private readonly List<FileTransferQueueItem> fileTransferQueue = new List<FileTransferQueueItem>();
        private readonly object fileTransferLock = new object();

        /// <summary>
        /// Created signalled, so any wait on it passes straight through until a pause resets it.
        /// </summary>
        private ManualResetEventSlim fileTransferPauseEvent = new ManualResetEventSlim(initialState: true);
        /// <summary>
        /// Starts at -1, before any index into fileTransferQueue.
        /// </summary>
        private int fileTransferCurrentIndex = -1;
        private string fileTransferCurrentGroupId = "";
        private int fileTransferLastUiIndex = -1;

        /// <summary>
        /// Starts empty, as does the last folder-scroll time; both are kept across calls rather
        /// than rebuilt each time.
        /// </summary>
        private string fileTransferFoldersSignature = "";
        private DateTime fileTransferFoldersLastScrollUtc = DateTime.MinValue;

        /// <summary>
        /// DateTime.MinValue here means no transfer timing has started; Изчисти puts it back to
        /// that value.
        /// </summary>
        private DateTime fileTransferStartUtc = DateTime.MinValue;
        private DateTime fileTransferLastBrowserRefreshUtc = DateTime.MinValue;

        // Tray
        private NotifyIcon trayIcon = new NotifyIcon();
        /// <summary>
        /// The tray icon stays hidden until HideToTray and is hidden again by RestoreFromTray and
        /// at close; this menu holds its Покажи and Изход items.
        /// </summary>
        private ContextMenuStrip trayMenu = new ContextMenuStrip();

        // Settings menu items (assigned before settingsLoaded)
        private ToolStripMenuItem warnOnExitMenuItem = new ToolStripMenuItem("Предупреждение при Изход");
        /// <summary>
        /// These items are created as field initializers so that LoadSettings, which runs earlier
        /// in the constructor than their handlers are attached, can set their check marks without
        /// firing a save.
        /// </summary>
        private ToolStripMenuItem minimizeToTrayMenuItem = new ToolStripMenuItem("Минимизирай в Системен трей");
        private ToolStripMenuItem clipboardAutoStartMenuItem = new ToolStripMenuItem("Стартирай Clipboard");
        private ToolStripMenuItem fileBrowserDoubleClickToOpenMenuItem = new ToolStripMenuItem("Двоен-клик за отваряне");
        private ToolStripMenuItem startWithWindowsMenuItem = new ToolStripMenuItem("Стартиране с Windows");
        // Fixed UI text taken from localization
        private readonly List<Action> localizationRefreshers = new List<Action>();
        /// <summary>
        /// One menu item per language, so SetLanguage can leave exactly the chosen entry checked.
        /// </summary>
        private readonly Dictionary<UiLanguage, ToolStripMenuItem> languageMenuEntries = new Dictionary<UiLanguage, ToolStripMenuItem>();

        /// <summary>
        /// The order here matters: settings are loaded before any menu item reads a field, handlers
        /// are attached after the initial check marks are set, and every tab is built before the
        /// saved start tab is looked up and before ApplyLocalization runs.
        /// </summary>
        public MainForm()
        {
            // With scaling off and minimum, maximum and actual size all equal to FixedWidth by
            // FixedHeight, the window keeps one pixel size on every display; the fixed border and
            // the disabled maximize box stop it from being resized.
            AutoScaleMode = AutoScaleMode.None;
            Text = T("Mini Multi-Tool v3.00");
            Size = new Size(FixedWidth, FixedHeight);
            MinimumSize = new Size(FixedWidth, FixedHeight);
            MaximumSize = new Size(FixedWidth, FixedHeight);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            BackColor = Color.FromArgb(30, 30, 30);
            ForeColor = Color.White;
            Font = new Font("Segoe UI", 9f);
            StartPosition = FormStartPosition.CenterScreen;

            // Icon from EXE
            Icon? exeIcon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
            // ExtractAssociatedIcon can yield null, and in that case the form keeps its default
            // icon.
            if (exeIcon != null)
            {
                Icon = exeIcon;
            }

            // Preload transfer sound
            InitializeTransferCompleteSound();

            // Load settings BEFORE building menu so radio buttons and checkboxes show correct states
            try
            {
                // A missing file leaves every field at its initializer value. Any read or parse
                // exception is swallowed, so a bad settings file never stops the window from
                // opening.
                if (File.Exists(settingsFile))
                {
                    LoadSettings();
                }
            }
            catch
            {
                // ignore settings load errors
            }

            // Ensure "Не променяй" state is reset to Off on every app start
            customFileDateDontChangeEnabled = false;
            // Whatever "Не променяй" rule was left on disk from the last run is removed, so the
            // rule starts empty and Off. A delete failure is ignored and the start goes on.
            try
            {
                if (File.Exists(customFileDateDontChangeFilePath))
                {
                    File.Delete(customFileDateDontChangeFilePath);
                }
            }
            catch
            {
                // ignore errors when removing rule file
            }

            // These are attached now but run only after the constructor; MainForm_Load is the
            // point where settingsLoaded becomes true.
            Load += MainForm_Load;
            FormClosing += MainForm_FormClosing;
            Resize += MainForm_Resize;
            LocationChanged += MainForm_LocationChanged;
            SizeChanged += MainForm_SizeChanged;

            // Menu

            MenuStrip menu = new MenuStrip
            {
                Dock = DockStyle.Top
            };

            // Each top-level text goes through T now and is registered further down, so a later
            // language change rewrites it.
            ToolStripMenuItem settingsMenu = new ToolStripMenuItem(T("Настройки"));

            ToolStripMenuItem fileTransferMenu = new ToolStripMenuItem(T("File Transfer"));

            ToolStripMenuItem customFileDateMenu = new ToolStripMenuItem(T("Custom File Date"));

            ToolStripMenuItem languageMenu = new ToolStripMenuItem(T("Език"));

            // Right alignment puts Инфо at the far end of the bar, and BelowLeft opens its
            // drop-down toward the window so it stays on screen.
            ToolStripMenuItem infoMenu = new ToolStripMenuItem(T("Инфо"))
            {
                Alignment = ToolStripItemAlignment.Right,
                DropDownDirection = ToolStripDropDownDirection.BelowLeft
            };
            ToolStripMenuItem aboutMenuItem = new ToolStripMenuItem(T("Относно"));
            aboutMenuItem.Click += (s, e) =>
            {
                // The About form is modal to this window and is disposed as soon as it closes.
                using var about = new AboutForm();
                about.ShowDialog(this);
            };
            infoMenu.DropDownItems.Add(aboutMenuItem);

            // Custom File Date submenus
            ToolStripMenuItem cfdSetAppliesMenu = new ToolStripMenuItem(T("Промени"));
            ToolStripMenuItem cfdSectionMenu = new ToolStripMenuItem(T("Избери"));
            ToolStripMenuItem cfdDontChangeMenu = new ToolStripMenuItem(T("Не променяй"));
            ToolStripMenuItem cfdSaveMenu = new ToolStripMenuItem(T("Запази"));

            // These two act as a radio pair: each starts with the opposite check mark, and both
            // clicks go through SetCustomFileDateRememberMode.
            customFileDateDontRememberMenuItem = new ToolStripMenuItem(T("Не помни дата/час"))
            {
                Checked = !customFileDateRememberDateTimeEnabled
            };
            customFileDateRememberMenuItem = new ToolStripMenuItem(T("Запази дата/час"))
            {
                Checked = customFileDateRememberDateTimeEnabled
            };

            customFileDateDontRememberMenuItem.Click += (s, e) => SetCustomFileDateRememberMode(false);
            customFileDateRememberMenuItem.Click += (s, e) => SetCustomFileDateRememberMode(true);

            cfdSaveMenu.DropDownItems.Add(customFileDateDontRememberMenuItem);
            cfdSaveMenu.DropDownItems.Add(customFileDateRememberMenuItem);

            // Each item below starts from its field and toggles its own check mark, so a click
            // needs no handler code beyond copying the new state into the field.
            var cfdCreatedMenuItem = new ToolStripMenuItem(T("Created"))
            {
                CheckOnClick = true,
                Checked = customFileDateSetCreated
            };
            var cfdModifiedMenuItem = new ToolStripMenuItem(T("Modified"))
            {
                CheckOnClick = true,
                Checked = customFileDateSetModified
            };
            var cfdAccessedMenuItem = new ToolStripMenuItem(T("Accessed"))
            {
                CheckOnClick = true,
                Checked = customFileDateSetAccessed
            };

            var cfdFolderMenuItem = new ToolStripMenuItem(T("Папка"))
            {
                CheckOnClick = true,
                Checked = customFileDateSetFolder
            };
            var cfdSubfoldersMenuItem = new ToolStripMenuItem(T("Подпапки"))
            {
                CheckOnClick = true,
                Checked = customFileDateSetSubfolders
            };
            var cfdFilesMenuItem = new ToolStripMenuItem(T("Файлове"))
            {
                CheckOnClick = true,
                Checked = customFileDateSetFiles
            };
            var cfdExifMenuItem = new ToolStripMenuItem(T("EXIF (JPEG DateTaken)"))
            {
                CheckOnClick = true,
                Checked = customFileDateSetExif
            };

            var cfdPartDayMenuItem = new ToolStripMenuItem(T("Ден"))
            {
                CheckOnClick = true,
                Checked = customFileDatePartDay
            };
            var cfdPartMonthMenuItem = new ToolStripMenuItem(T("Месец"))
            {
                CheckOnClick = true,
                Checked = customFileDatePartMonth
            };
            var cfdPartYearMenuItem = new ToolStripMenuItem(T("Година"))
            {
                CheckOnClick = true,
                Checked = customFileDatePartYear
            };
            var cfdPartHourMenuItem = new ToolStripMenuItem(T("Час"))
            {
                CheckOnClick = true,
                Checked = customFileDatePartHour
            };
            var cfdPartMinMenuItem = new ToolStripMenuItem(T("Минути"))
            {
                CheckOnClick = true,
                Checked = customFileDatePartMin
            };
            var cfdPartSecMenuItem = new ToolStripMenuItem(T("Секунди"))
            {
                CheckOnClick = true,
                Checked = customFileDatePartSec
            };

            // Initial Checked values are set in the initializers before this handler exists, so
            // building the menu never saves. After MainForm_Load every toggle rewrites the whole
            // settings file. The twelve handlers below follow the same pattern.
            cfdCreatedMenuItem.CheckedChanged += (s, e) =>
            {
                customFileDateSetCreated = cfdCreatedMenuItem.Checked;
                if (settingsLoaded)
                {
                    SaveSettings();
                }
            };
            cfdModifiedMenuItem.CheckedChanged += (s, e) =>
            {
                customFileDateSetModified = cfdModifiedMenuItem.Checked;
                if (settingsLoaded)
                {
                    SaveSettings();
                }
            };
            cfdAccessedMenuItem.CheckedChanged += (s, e) =>
            {
                customFileDateSetAccessed = cfdAccessedMenuItem.Checked;
                if (settingsLoaded)
                {
                    SaveSettings();
                }
            };

            cfdFolderMenuItem.CheckedChanged += (s, e) =>
            {
                customFileDateSetFolder = cfdFolderMenuItem.Checked;
                if (settingsLoaded)
                {
                    SaveSettings();
                }
            };
            cfdSubfoldersMenuItem.CheckedChanged += (s, e) =>
            {
                customFileDateSetSubfolders = cfdSubfoldersMenuItem.Checked;
                if (settingsLoaded)
                {
                    SaveSettings();
                }
            };
            cfdFilesMenuItem.CheckedChanged += (s, e) =>
            {
                customFileDateSetFiles = cfdFilesMenuItem.Checked;
                if (settingsLoaded)
                {
                    SaveSettings();
                }
            };
            cfdExifMenuItem.CheckedChanged += (s, e) =>
            {
                customFileDateSetExif = cfdExifMenuItem.Checked;
                if (settingsLoaded)
                {
                    SaveSettings();
                }
            };

            cfdPartDayMenuItem.CheckedChanged += (s, e) =>
            {
                customFileDatePartDay = cfdPartDayMenuItem.Checked;
                if (settingsLoaded)
                {
                    SaveSettings();
                }
            };
            cfdPartMonthMenuItem.CheckedChanged += (s, e) =>
            {
                customFileDatePartMonth = cfdPartMonthMenuItem.Checked;
                if (settingsLoaded)
                {
                    SaveSettings();
                }
            };
            cfdPartYearMenuItem.CheckedChanged += (s, e) =>
            {
                customFileDatePartYear = cfdPartYearMenuItem.Checked;
                if (settingsLoaded)
                {
                    SaveSettings();
                }
            };
            cfdPartHourMenuItem.CheckedChanged += (s, e) =>
            {
                customFileDatePartHour = cfdPartHourMenuItem.Checked;
                if (settingsLoaded)
                {
                    SaveSettings();
                }
            };
            cfdPartMinMenuItem.CheckedChanged += (s, e) =>
            {
                customFileDatePartMin = cfdPartMinMenuItem.Checked;
                if (settingsLoaded)
                {
                    SaveSettings();
                }
            };
            cfdPartSecMenuItem.CheckedChanged += (s, e) =>
            {
                customFileDatePartSec = cfdPartSecMenuItem.Checked;
                if (settingsLoaded)
                {
                    SaveSettings();
                }
            };

            // A separator splits the three timestamp kinds from the four targets; the same layout
            // is used for the date and time parts below.
            cfdSetAppliesMenu.DropDownItems.Add(cfdCreatedMenuItem);
            cfdSetAppliesMenu.DropDownItems.Add(cfdModifiedMenuItem);
            cfdSetAppliesMenu.DropDownItems.Add(cfdAccessedMenuItem);
            cfdSetAppliesMenu.DropDownItems.Add(new ToolStripSeparator());
            cfdSetAppliesMenu.DropDownItems.Add(cfdFolderMenuItem);
            cfdSetAppliesMenu.DropDownItems.Add(cfdSubfoldersMenuItem);
            cfdSetAppliesMenu.DropDownItems.Add(cfdFilesMenuItem);
            cfdSetAppliesMenu.DropDownItems.Add(cfdExifMenuItem);

            cfdSectionMenu.DropDownItems.Add(cfdPartDayMenuItem);
            cfdSectionMenu.DropDownItems.Add(cfdPartMonthMenuItem);
            cfdSectionMenu.DropDownItems.Add(cfdPartYearMenuItem);
            cfdSectionMenu.DropDownItems.Add(new ToolStripSeparator());
            cfdSectionMenu.DropDownItems.Add(cfdPartHourMenuItem);
            cfdSectionMenu.DropDownItems.Add(cfdPartMinMenuItem);
            cfdSectionMenu.DropDownItems.Add(cfdPartSecMenuItem);

            // "Don't change" (Не променяй) block: inline textbox + On / Off (Off by default)
            ToolStripTextBox cfdDontChangeTextBox;
            ToolStripMenuItem cfdDontChangeEnabledMenuItem;
            ToolStripMenuItem cfdDontChangeDisabledMenuItem;

            // The box opens with a grey hint; grey is the marker the refresher below uses to tell
            // a hint from text the user typed.
            cfdDontChangeTextBox = new ToolStripTextBox
            {
                AutoSize = false,
                Width = 110,
                Text = T("Пример: mp3"),
                ForeColor = Color.Gray
            };

            // Same radio-pair arrangement as the remember items: two plain items whose click
            // handlers set the state, not CheckOnClick toggles.
            cfdDontChangeEnabledMenuItem = new ToolStripMenuItem(T("Включено"))
            {
                Checked = customFileDateDontChangeEnabled
            };
            cfdDontChangeDisabledMenuItem = new ToolStripMenuItem(T("Изключено"))
            {
                Checked = !customFileDateDontChangeEnabled
            };

            cfdDontChangeEnabledMenuItem.Click += DontChange_EnabledClick;
            cfdDontChangeDisabledMenuItem.Click += DontChange_DisabledClick;
            // MouseDown, Click and Enter are handled separately, as each is a different path by
            // which the box can gain focus or be clicked.
            cfdDontChangeTextBox.TextBox.MouseDown += DontChangeTextBox_MouseDown;
            cfdDontChangeTextBox.TextBox.Click += DontChangeTextBox_Click;
            cfdDontChangeTextBox.TextBox.Enter += DontChangeTextBox_Enter;
            cfdDontChangeTextBox.TextBox.Leave += DontChangeTextBox_Leave;
            cfdDontChangeTextBox.TextBox.KeyDown += DontChangeTextBox_KeyDown;
            // Where the drop-down takes Enter's KeyDown to close itself (as under Mono), the box
            // still sees the KeyUp; after a KeyDown that added them, the box shows its hint and
            // the KeyUp adds nothing.
            cfdDontChangeTextBox.TextBox.KeyUp += DontChangeTextBox_KeyDown;
            // ClearDontChangeHint and Enter compare with the hint in the current language, so a
            // grey hint on show is written again in the new one.
            localizationRefreshers.Add(() =>
            {
                // Only a box still showing its grey hint is rewritten; typed text is left
                // untouched when the language changes.
                if (cfdDontChangeTextBox.TextBox.ForeColor == Color.Gray)
                    ShowDontChangeHint(cfdDontChangeTextBox.TextBox, T("Пример: mp3"));
            });

            // Runs after the constructor has already deleted the rule file and forced the rule
            // flag off.
            UpdateDontChangeRuleFile();

            // Initial off state for the new rule
            SetDontChangeRuleEnabled(false);
            // The check marks are set here because the initializers read
            // customFileDateDontChangeEnabled before SetDontChangeRuleEnabled ran.
            cfdDontChangeEnabledMenuItem.Checked = false;
            cfdDontChangeDisabledMenuItem.Checked = true;

            // Order inside "Не променяй": textbox above On/Off, with separator between the input and the toggles
            cfdDontChangeMenu.DropDownItems.Add(cfdDontChangeTextBox);
            cfdDontChangeMenu.DropDownItems.Add(new ToolStripSeparator());
            cfdDontChangeMenu.DropDownItems.Add(cfdDontChangeEnabledMenuItem);
            cfdDontChangeMenu.DropDownItems.Add(cfdDontChangeDisabledMenuItem);

            // Bottom-level button: quick reset to default/original state
            ToolStripMenuItem cfdResetMenuItem = new ToolStripMenuItem(T("Нулиране"));
            // The reset action is supplied by the Custom File Date tab, which is built later in
            // this constructor. The ?. covers a click that comes before it is set, and any
            // exception from the tab's reset is swallowed.
            cfdResetMenuItem.Click += (s, e) =>
            {
                try
                {
                    customFileDateResetUiAction?.Invoke();
                }
                catch
                {
                    // ignore UI reset errors
                }
            };

            // The order of these five entries is the order shown in the Custom File Date menu.
            customFileDateMenu.DropDownItems.Add(cfdSetAppliesMenu);
            customFileDateMenu.DropDownItems.Add(cfdSectionMenu);
            customFileDateMenu.DropDownItems.Add(cfdDontChangeMenu);
            customFileDateMenu.DropDownItems.Add(cfdSaveMenu);
            customFileDateMenu.DropDownItems.Add(cfdResetMenuItem);

            // Language menu entries
            foreach (var languageOption in Localization.LanguageMenuItems)
            {
                // Copied into a loop-local so each Click lambda captures its own language.
                UiLanguage language = languageOption.Language;
                // CheckOnClick flips the check mark before Click runs. SetLanguage then sets every
                // entry again, so clicking the language already in use ends with it still checked
                // instead of cleared.
                var item = new ToolStripMenuItem(languageOption.Text)
                {
                    CheckOnClick = true,
                    Checked = language == Localization.CurrentLanguage
                };
                // For example, choosing the second language clears the first entry's mark inside
                // SetLanguage, then rewrites all texts and saves.
                item.Click += (s, e) => SetLanguage(language);
                languageMenuEntries[language] = item;
                languageMenu.DropDownItems.Add(item);
            }

            // Renderer with per-item black text
            menu.Renderer = new KeepBlackMenuItemTextRenderer(new ToolStripItem[] { settingsMenu, fileTransferMenu, customFileDateMenu, languageMenu, infoMenu });

            // Settings menu items (state already loaded above)
            warnOnExitMenuItem.CheckOnClick = true;
            minimizeToTrayMenuItem.CheckOnClick = true;
            clipboardAutoStartMenuItem.CheckOnClick = true;
            fileBrowserDoubleClickToOpenMenuItem.CheckOnClick = true;
            startWithWindowsMenuItem.CheckOnClick = true;

            // Like the Custom File Date items, these save only when settingsLoaded is true, so
            // changes made before MainForm_Load are never written.
            warnOnExitMenuItem.CheckedChanged += (s, e) =>
            {
                warnOnExitEnabled = warnOnExitMenuItem.Checked;
                if (settingsLoaded)
                {
                    SaveSettings();
                }
            };

            minimizeToTrayMenuItem.CheckedChanged += (s, e) =>
            {
                minimizeToTrayEnabled = minimizeToTrayMenuItem.Checked;
                if (settingsLoaded)
                {
                    SaveSettings();
                }
            };

            // Turning the item on or off starts or stops clipboard logging at once, not only at
            // the next start; the setting is saved first.
            clipboardAutoStartMenuItem.CheckedChanged += (s, e) =>
            {
                clipboardAutoStartEnabled = clipboardAutoStartMenuItem.Checked;
                if (settingsLoaded)
                {
                    SaveSettings();
                }

                if (clipboardAutoStartEnabled)
                {
                    StartClipboardLogging();
                }
                else
                {
                    StopClipboardLogging();
                }
            };

            // The menu item means double-click, so the stored single-click flag is its inverse:
            // checked gives false.
            fileBrowserDoubleClickToOpenMenuItem.CheckedChanged += (s, e) =>
            {
                fileBrowserSingleClickOpenEnabled = !fileBrowserDoubleClickToOpenMenuItem.Checked;
                if (settingsLoaded)
                {
                    SaveSettings();
                }
            };

            // The registry entry is written right away. A registry failure is swallowed, and the
            // flag is still saved, so the check mark can end up differing from the registry.
            startWithWindowsMenuItem.CheckedChanged += (s, e) =>
            {
                startWithWindowsEnabled = startWithWindowsMenuItem.Checked;
                try
                {
                    SetRunAtStartup(startWithWindowsEnabled);
                }
                catch
                {
                    // ignore registry errors
                }

                if (settingsLoaded)
                {
                    SaveSettings();
                }
            };

            settingsMenu.DropDownItems.Add(warnOnExitMenuItem);
            settingsMenu.DropDownItems.Add(minimizeToTrayMenuItem);
            settingsMenu.DropDownItems.Add(clipboardAutoStartMenuItem);
            settingsMenu.DropDownItems.Add(fileBrowserDoubleClickToOpenMenuItem);
            settingsMenu.DropDownItems.Add(startWithWindowsMenuItem);

            // File Transfer menu
            fileTransferStartMenuItem = new ToolStripMenuItem(T("Старт"));
            // Pause and Стоп start disabled and are enabled elsewhere while a transfer runs.
            fileTransferPauseMenuItem = new ToolStripMenuItem(T("Пауза")) { Enabled = false };
            fileTransferStopMenuItem = new ToolStripMenuItem(T("Стоп")) { Enabled = false };
            fileTransferClearMenuItem = new ToolStripMenuItem(T("Изчисти"));
            fileTransferCloseMenuItem = new ToolStripMenuItem(T("Затвори"));

            fileTransferStartMenuItem.Click += (s, e) => StartFileTransfer();
            fileTransferPauseMenuItem.Click += (s, e) => TogglePauseFileTransfer();
            fileTransferStopMenuItem.Click += (s, e) => StopFileTransfer();

            // Clearing is refused while a transfer runs, so it never empties the queue under an
            // active worker.
            fileTransferClearMenuItem.Click += (s, e) =>
            {
                if (fileTransferRunning)
                {
                    return;
                }

                // Counters and queue are reset together under the same lock the transfer uses, so
                // no reader sees a cleared queue with stale counts.
                lock (fileTransferLock)
                {
                    fileTransferQueue.Clear();
                    fileTransferTotalFiles = 0;
                    fileTransferRemainingFiles = 0;
                }

                try
                {
                    // The saved queue state is removed as well, so a cleared queue is not loaded
                    // again at the next start; delete errors are ignored.
                    File.Delete(GetFileTransferStatePath());
                }
                catch
                {
                }

                fileTransferStartUtc = DateTime.MinValue;

                // The progress bar and elapsed label are created with the File Transfer tab; the
                // null checks cover a click before they exist.
                if (fileTransferOverallProgressBar != null)
                {
                    fileTransferOverallProgressBar.Value = 0;
                }

                if (fileTransferElapsedLabel != null)
                {
                    fileTransferElapsedLabel.Text = "00:00:00";
                }

                UpdateFileTransferQueueView();
                UpdateFileTransferQueueStats();
            };

            fileTransferCloseMenuItem.Click += (s, e) =>
            {
                SetFileTransferFocusMode(false);
            };

            fileTransferMenu.DropDownItems.Add(fileTransferStartMenuItem);
            fileTransferMenu.DropDownItems.Add(fileTransferPauseMenuItem);
            fileTransferMenu.DropDownItems.Add(fileTransferStopMenuItem);
            fileTransferMenu.DropDownItems.Add(fileTransferClearMenuItem);
            fileTransferMenu.DropDownItems.Add(fileTransferCloseMenuItem);
            fileTransferMenu.DropDownItems.Add(new ToolStripSeparator());

            fileTransferUploadMenuItem = new ToolStripMenuItem(T("Качване"));
            fileTransferUploadContinueMenuItem = new ToolStripMenuItem(T("Продължи"))
            {
                CheckOnClick = true
            };
            fileTransferUploadRestartMenuItem = new ToolStripMenuItem(T("Отначало"))
            {
                CheckOnClick = true
            };
            fileTransferUploadSkipMenuItem = new ToolStripMenuItem(T("Пропусни"))
            {
                CheckOnClick = true
            };

            // The three upload items act as radio items that may all be off. Checking one stores
            // its choice and unchecks the others. Example: with Продължи checked, checking
            // Отначало sets the choice to Restart and unchecks Продължи. That handler then takes
            // its else branch, sees the choice is Restart rather than Continue and leaves it.
            // Unchecking the only checked item sets the choice to null.
            fileTransferUploadContinueMenuItem.CheckedChanged += (s, e) =>
            {
                if (fileTransferUploadContinueMenuItem.Checked)
                {
                    fileTransferDefaultResumeChoice = FileResumeChoice.Continue;
                    fileTransferUploadRestartMenuItem.Checked = false;
                    fileTransferUploadSkipMenuItem.Checked = false;
                }
                else
                {
                    if (fileTransferDefaultResumeChoice == FileResumeChoice.Continue)
                    {
                        fileTransferDefaultResumeChoice = null;
                    }
                }
            };

            fileTransferUploadRestartMenuItem.CheckedChanged += (s, e) =>
            {
                if (fileTransferUploadRestartMenuItem.Checked)
                {
                    fileTransferDefaultResumeChoice = FileResumeChoice.Restart;
                    fileTransferUploadContinueMenuItem.Checked = false;
                    fileTransferUploadSkipMenuItem.Checked = false;
                }
                else
                {
                    if (fileTransferDefaultResumeChoice == FileResumeChoice.Restart)
                    {
                        fileTransferDefaultResumeChoice = null;
                    }
                }
            };

            fileTransferUploadSkipMenuItem.CheckedChanged += (s, e) =>
            {
                if (fileTransferUploadSkipMenuItem.Checked)
                {
                    fileTransferDefaultResumeChoice = FileResumeChoice.Skip;
                    fileTransferUploadContinueMenuItem.Checked = false;
                    fileTransferUploadRestartMenuItem.Checked = false;
                }
                else
                {
                    if (fileTransferDefaultResumeChoice == FileResumeChoice.Skip)
                    {
                        fileTransferDefaultResumeChoice = null;
                    }
                }
            };

            fileTransferUploadMenuItem.DropDownItems.Add(fileTransferUploadContinueMenuItem);
            fileTransferUploadMenuItem.DropDownItems.Add(fileTransferUploadRestartMenuItem);
            fileTransferUploadMenuItem.DropDownItems.Add(fileTransferUploadSkipMenuItem);
            fileTransferUploadMenuItem.DropDownItems.Add(new ToolStripSeparator());

            // Unlike the three resume choices, which start unchecked each run, this flag is saved
            // with the settings.
            fileTransferUploadSameDateTimeMenuItem = new ToolStripMenuItem(T("Същите дата/час"))
            {
                CheckOnClick = true,
                Checked = fileTransferSameDateTimeEnabled
            };

            fileTransferUploadSameDateTimeMenuItem.CheckedChanged += (s, e) =>
            {
                fileTransferSameDateTimeEnabled = fileTransferUploadSameDateTimeMenuItem.Checked;
                if (settingsLoaded)
                {
                    SaveSettings();
                }
            };

            fileTransferUploadMenuItem.DropDownItems.Add(fileTransferUploadSameDateTimeMenuItem);

            fileTransferMenu.DropDownItems.Add(fileTransferUploadMenuItem);

            menu.Items.Add(settingsMenu);
            menu.Items.Add(fileTransferMenu);
            menu.Items.Add(customFileDateMenu);
            menu.Items.Add(languageMenu);
            menu.Items.Add(infoMenu);

            // Registering the strip as MainMenuStrip lets the form treat it as its menu for
            // keyboard access; it is docked at the top before the tabs are placed under it.
            MainMenuStrip = menu;
            Controls.Add(menu);

            // Tray context menu & icon
            trayIcon.Text = Text;
            // Falls back to the stock application icon when the executable yielded none.
            trayIcon.Icon = Icon ?? SystemIcons.Application;
            trayIcon.Visible = false;
            trayIcon.DoubleClick += (s, e) => RestoreFromTray();

            var trayShowItem = new ToolStripMenuItem(T("Покажи"));
            var trayExitItem = new ToolStripMenuItem(T("Изход"));

            trayShowItem.Click += (s, e) => RestoreFromTray();
            // The flag makes MainForm_FormClosing close for real instead of hiding to the tray
            // again. When the exit warning is on, the window is shown first, so ConfirmExit has a
            // visible owner.
            trayExitItem.Click += (s, e) =>
            {
                trayExitRequested = true;

                if (warnOnExitEnabled)
                {
                    RestoreFromTray();
                }

                Close();
            };

            trayMenu.Items.Add(trayShowItem);
            trayMenu.Items.Add(trayExitItem);
            trayIcon.ContextMenuStrip = trayMenu;

            // Every key below matches the text passed to T above, so a language switch rewrites
            // each item from the same key it was built with.
            RegisterLocalizedText(this, "Mini Multi-Tool v3.00");
            RegisterLocalizedText(settingsMenu, "Настройки");
            RegisterLocalizedText(fileTransferMenu, "File Transfer");
            RegisterLocalizedText(customFileDateMenu, "Custom File Date");
            RegisterLocalizedText(languageMenu, "Език");
            RegisterLocalizedText(infoMenu, "Инфо");
            RegisterLocalizedText(aboutMenuItem, "Относно");
            RegisterLocalizedText(cfdSetAppliesMenu, "Промени");
            RegisterLocalizedText(cfdSectionMenu, "Избери");
            RegisterLocalizedText(cfdDontChangeMenu, "Не променяй");
            RegisterLocalizedText(cfdSaveMenu, "Запази");
            RegisterLocalizedText(customFileDateDontRememberMenuItem, "Не помни дата/час");
            RegisterLocalizedText(customFileDateRememberMenuItem, "Запази дата/час");
            RegisterLocalizedText(cfdCreatedMenuItem, "Created");
            RegisterLocalizedText(cfdModifiedMenuItem, "Modified");
            RegisterLocalizedText(cfdAccessedMenuItem, "Accessed");
            RegisterLocalizedText(cfdFolderMenuItem, "Папка");
            RegisterLocalizedText(cfdSubfoldersMenuItem, "Подпапки");
            RegisterLocalizedText(cfdFilesMenuItem, "Файлове");
            RegisterLocalizedText(cfdExifMenuItem, "EXIF (JPEG DateTaken)");
            RegisterLocalizedText(cfdPartDayMenuItem, "Ден");
            RegisterLocalizedText(cfdPartMonthMenuItem, "Месец");
            RegisterLocalizedText(cfdPartYearMenuItem, "Година");
            RegisterLocalizedText(cfdPartHourMenuItem, "Час");
            RegisterLocalizedText(cfdPartMinMenuItem, "Минути");
            RegisterLocalizedText(cfdPartSecMenuItem, "Секунди");
            RegisterLocalizedText(cfdDontChangeEnabledMenuItem, "Включено");
            RegisterLocalizedText(cfdDontChangeDisabledMenuItem, "Изключено");
            RegisterLocalizedText(cfdResetMenuItem, "Нулиране");
            RegisterLocalizedText(warnOnExitMenuItem, "Предупреждение при Изход");
            RegisterLocalizedText(minimizeToTrayMenuItem, "Минимизирай в Системен трей");
            RegisterLocalizedText(clipboardAutoStartMenuItem, "Стартирай Clipboard");
            RegisterLocalizedText(fileBrowserDoubleClickToOpenMenuItem, "Двоен-клик за отваряне");
            RegisterLocalizedText(startWithWindowsMenuItem, "Стартиране с Windows");
            RegisterLocalizedText(fileTransferStartMenuItem, "Старт");
            RegisterLocalizedText(fileTransferStopMenuItem, "Стоп");
            RegisterLocalizedText(fileTransferClearMenuItem, "Изчисти");
            RegisterLocalizedText(fileTransferCloseMenuItem, "Затвори");
            RegisterLocalizedText(fileTransferUploadMenuItem, "Качване");
            RegisterLocalizedText(fileTransferUploadContinueMenuItem, "Продължи");
            RegisterLocalizedText(fileTransferUploadRestartMenuItem, "Отначало");
            RegisterLocalizedText(fileTransferUploadSkipMenuItem, "Пропусни");
            RegisterLocalizedText(fileTransferUploadSameDateTimeMenuItem, "Същите дата/час");
            RegisterLocalizedText(trayShowItem, "Покажи");
            RegisterLocalizedText(trayExitItem, "Изход");

            // NON-FULLSCREEN tabs container
            mainTabs = new TabControl
            {
                Dock = DockStyle.None,
                ItemSize = new Size(72, 26),
                BackColor = SystemColors.Control
            };

            // The tab strip's scroll arrows are checked again on Shown, HandleCreated, Resize and
            // tab change, because each of these can rebuild the tab strip.
            Shown += (s, e) =>
            {
                // With no saved tab, the first tab, the explorer, is selected once the window is
                // shown.
                if (mainTabs != null && string.IsNullOrWhiteSpace(startupSelectedTabText))
                {
                    mainTabs.SelectedIndex = 0;
                }

                UpdateTabHeaderScrollButtons(mainTabs);
            };

            mainTabs.HandleCreated += (s, e) => UpdateTabHeaderScrollButtons(mainTabs);
            mainTabs.Resize += (s, e) => UpdateTabHeaderScrollButtons(mainTabs);

            mainTabs.SelectedIndexChanged += (s, e) =>
            {
                UpdateTabHeaderScrollButtons(mainTabs);
            };

            // The order added here fixes each tab's index. Index 0, the explorer, is the one Shown
            // selects when no start tab was saved.
            mainTabs.TabPages.Add(CreateMiniExplorerTab());
            // Each Create...Tab method builds its own page; these calls run after the menus, so
            // the tabs can use the menu items and fields set up above.
            mainTabs.TabPages.Add(CreateClipboardTab());
            mainTabs.TabPages.Add(CreateFileTransferTab());
            mainTabs.TabPages.Add(CreateCustomFileDateTab());
            mainTabs.TabPages.Add(CreateTextTab());
            mainTabs.TabPages.Add(CreateTimeConvTab());
            mainTabs.TabPages.Add(CreateUnitsTab());
            mainTabs.TabPages.Add(CreatePercentTab());
            mainTabs.TabPages.Add(CreateNetworkTab());
            mainTabs.TabPages.Add(CreateDataTab());
            mainTabs.TabPages.Add(CreateGpuTab());
            mainTabs.TabPages.Add(CreateFpsTab());

            Controls.Add(mainTabs);

            // Anchor current dimensions below the menu
            int menuHeight = menu.Height;
            // Placed under the menu by hand, since Dock is None. The four-side anchor then keeps
            // the control filling the client area below the menu.
            mainTabs.Location = new Point(0, menuHeight);
            mainTabs.Size = new Size(ClientSize.Width, ClientSize.Height - menuHeight);
            mainTabs.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;

            // The first page whose Name or Text equals the saved value wins. A value that matches
            // no page leaves the default selection in place.
            if (!string.IsNullOrWhiteSpace(startupSelectedTabText))
            {
                for (int i = 0; i < mainTabs.TabPages.Count; i++)
                {
                    if (mainTabs.TabPages[i].Name == startupSelectedTabText ||
                        mainTabs.TabPages[i].Text == startupSelectedTabText)
                    {
                        try
                        {
                            mainTabs.SelectedIndex = i;
                        }
                        catch
                        {
                            // ignore invalid selection
                        }
                        break;
                    }
                }
            }
            // Writes every registered text in the current language once; false keeps this pass
            // from writing the settings file during construction.
            ApplyLocalization(false);

        }

        // Room for every tab's layout: the Custom File Date split needs about 470 px on the left and
        // 160 px on the right, and the Време keypad about 470 px by 300 px.
        private const int FixedWidth = 700;
        private const int FixedHeight = 600;
        // The Текст tab's 85 px button row holds two rows of buttons with 5 px between them.
        private const int StandardButtonHeight = 40;
        /// <summary>
        /// The per-user Run key; Windows starts each command listed there when that user signs in.
        /// </summary>
        private const string RunAtStartupKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private const string RunAtStartupValueName = "Mini Multi-Tool";

        /// <summary>
        /// Assigned in the constructor before any handler reads it.
        /// </summary>
        private TabControl mainTabs = null!;
        /// <summary>
        /// Made once, when the first native up-down child is found, and reused after that.
        /// </summary>
        private TabHeaderUpDownHook? tabHeaderUpDownHook;

        // Settings; each menu handler saves them once the window has loaded.
        private bool settingsLoaded;
        /// <summary>
        /// Defaults are all false; LoadSettings overwrites them from the file.
        /// </summary>
        private bool warnOnExitEnabled;
        private bool minimizeToTrayEnabled;
        private bool clipboardAutoStartEnabled;
        private bool startWithWindowsEnabled;
        private bool fileTransferSameDateTimeEnabled;
        private bool customFileDateRememberDateTimeEnabled;
        /// <summary>
        /// The tab to select at start, matched against each page's Name or Text. It is refreshed
        /// from the selected page only in MainForm_FormClosing.
        /// </summary>
        private string startupSelectedTabText = "";

        // Set by the tray's Изход, so that closing exits instead of going back to the tray.
        private bool trayExitRequested;
        /// <summary>
        /// Set once closing has passed both the tray and confirmation checks.
        /// </summary>
        private bool isShuttingDown;

        /// <summary>
        /// T translates a fixed key into the current language; TF also fills in the format
        /// arguments.
        /// </summary>
        private string T(string key) => Localization.Translate(key);

        private string TF(string key, params object[] args) => Localization.Format(key, args);

        /// <summary>
        /// Takes object because menu items are ToolStripItems, not Controls. The refresher checks
        /// Control first, then ToolStripItem, and does nothing for any other type.
        /// </summary>
        private void RegisterLocalizedText(object item, string key)
        {
            localizationRefreshers.Add(() =>
            {
                if (item is Control control)
                {
                    control.Text = T(key);
                }
                else if (item is ToolStripItem toolStripItem)
                {
                    toolStripItem.Text = T(key);
                }
            });
        }

        /// <summary>
        /// List view column headers are neither Controls nor ToolStripItems, so they get their own
        /// refresher.
        /// </summary>
        private void RegisterLocalizedColumn(ColumnHeader column, string key)
        {
            localizationRefreshers.Add(() => column.Text = T(key));
        }

        /// <summary>
        /// Fills the combo box at once and again on each language change. Example: with three keys
        /// and index 2 selected, the refill keeps index 2. With nothing selected (-1) it selects
        /// index 0.
        /// </summary>
        private void RegisterLocalizedComboItems(ComboBox combo, params string[] keys)
        {
            void Fill()
            {
                // The handlers read SelectedIndex, so a language change keeps the chosen entry.
                int selected = combo.SelectedIndex;
                combo.BeginUpdate();
                combo.Items.Clear();
                foreach (string key in keys)
                {
                    combo.Items.Add(T(key));
                }
                combo.SelectedIndex = selected >= 0 && selected < keys.Length ? selected : 0;
                combo.EndUpdate();
            }

            Fill();
            localizationRefreshers.Add(Fill);
        }

        /// <summary>
        /// Refreshers run in the order they were registered; each one's exceptions are caught, so
        /// one failure does not stop the rest.
        /// </summary>
        private void ApplyLocalization(bool saveSettings)
        {
            foreach (Action refresh in localizationRefreshers)
            {
                try
                {
                    refresh();
                }
                catch
                {
                    // one control that can't take its text must not stop the rest
                }
            }

            // NotifyIcon.Text takes at most 63 characters.
            trayIcon.Text = Text.Length > 63 ? Text.Substring(0, 63) : Text;

            // Only a language chosen by the user is saved; the call at the end of the constructor
            // passes false.
            if (saveSettings)
            {
                SaveSettings();
            }
        }

        /// <summary>
        /// Sets the language, fixes the check marks, then rewrites all texts and saves the new
        /// language.
        /// </summary>
        private void SetLanguage(UiLanguage language)
        {
            Localization.SetLanguage(language);
            foreach (var entry in languageMenuEntries)
            {
                entry.Value.Checked = entry.Key == language;
            }
            ApplyLocalization(true);
        }

        /// <summary>
        /// Every yes/no setting under its key in settings.txt, read and written through one table.
        /// </summary>
        private Dictionary<string, (Func<bool> Get, Action<bool> Set)> BoolSettings()
        {
            // A new yes/no setting needs only one entry here: LoadSettings reads it and
            // SaveSettings writes it under the same key. Each call builds a new table of getter
            // and setter pairs over the current fields.
            return new Dictionary<string, (Func<bool> Get, Action<bool> Set)>
            {
                ["WarnOnExit"] = (() => warnOnExitEnabled, v => warnOnExitEnabled = v),
                ["MinimizeToTray"] = (() => minimizeToTrayEnabled, v => minimizeToTrayEnabled = v),
                ["ClipboardAutoStart"] = (() => clipboardAutoStartEnabled, v => clipboardAutoStartEnabled = v),
                ["StartWithWindows"] = (() => startWithWindowsEnabled, v => startWithWindowsEnabled = v),
                ["SingleClickOpen"] = (() => fileBrowserSingleClickOpenEnabled, v => fileBrowserSingleClickOpenEnabled = v),
                ["FileTransferSameDateTime"] = (() => fileTransferSameDateTimeEnabled, v => fileTransferSameDateTimeEnabled = v),
                ["CustomFileDateSetCreated"] = (() => customFileDateSetCreated, v => customFileDateSetCreated = v),
                ["CustomFileDateSetModified"] = (() => customFileDateSetModified, v => customFileDateSetModified = v),
                ["CustomFileDateSetAccessed"] = (() => customFileDateSetAccessed, v => customFileDateSetAccessed = v),
                ["CustomFileDateSetFolder"] = (() => customFileDateSetFolder, v => customFileDateSetFolder = v),
                ["CustomFileDateSetSubfolders"] = (() => customFileDateSetSubfolders, v => customFileDateSetSubfolders = v),
                ["CustomFileDateSetFiles"] = (() => customFileDateSetFiles, v => customFileDateSetFiles = v),
                ["CustomFileDateSetExif"] = (() => customFileDateSetExif, v => customFileDateSetExif = v),
                ["CustomFileDatePartDay"] = (() => customFileDatePartDay, v => customFileDatePartDay = v),
                ["CustomFileDatePartMonth"] = (() => customFileDatePartMonth, v => customFileDatePartMonth = v),
                ["CustomFileDatePartYear"] = (() => customFileDatePartYear, v => customFileDatePartYear = v),
                ["CustomFileDatePartHour"] = (() => customFileDatePartHour, v => customFileDatePartHour = v),
                ["CustomFileDatePartMin"] = (() => customFileDatePartMin, v => customFileDatePartMin = v),
                ["CustomFileDatePartSec"] = (() => customFileDatePartSec, v => customFileDatePartSec = v),
                ["CustomFileDateRememberDateTime"] = (() => customFileDateRememberDateTimeEnabled, v => customFileDateRememberDateTimeEnabled = v)
            };
        }

        /// <summary>
        /// A known yes/no key whose value parses sets its field. Every other line goes to
        /// ApplySetting. A yes/no key with an unparsable value goes there too, matches nothing and
        /// so keeps its default.
        /// </summary>
        private void LoadSettings()
        {
            var flags = BoolSettings();
            // Exceptions from reading the file reach the constructor's catch, which skips the rest
            // of loading.
            foreach (var setting in ReadSettingsFile())
            {
                // bool.TryParse ignores case, so both "True", as written by SaveSettings, and
                // "true" load as on.
                if (flags.TryGetValue(setting.Key, out var flag) && bool.TryParse(setting.Value, out bool on))
                {
                    flag.Set(on);
                }
                else
                {
                    ApplySetting(setting.Key, setting.Value);
                }
            }

            // The Settings menu items exist already; their handlers are attached later, so this
            // does not save.
            warnOnExitMenuItem.Checked = warnOnExitEnabled;
            // The Settings items are the only ones set here; the Custom File Date items read their
            // fields later, when they are built.
            minimizeToTrayMenuItem.Checked = minimizeToTrayEnabled;
            clipboardAutoStartMenuItem.Checked = clipboardAutoStartEnabled;
            // Stored as single-click, shown as double-click, hence the negation.
            fileBrowserDoubleClickToOpenMenuItem.Checked = !fileBrowserSingleClickOpenEnabled;
            startWithWindowsMenuItem.Checked = startWithWindowsEnabled;
        }

        /// <summary>
        /// The settings file's key=value lines; a later line with the same key wins.
        /// </summary>
        private Dictionary<string, string> ReadSettingsFile()
        {
            // Ordinal keys: "warnonexit" does not match "WarnOnExit".
            var settings = new Dictionary<string, string>(StringComparer.Ordinal);
            foreach (string line in File.ReadAllLines(settingsFile))
            {
                // Only the first '=' splits the line, so a value may itself contain '='. Example:
                // "LastTab=a=b" gives key "LastTab" and value "a=b".
                int separator = line.IndexOf('=');
                // A line with no '=' or one that starts with '=' (an empty key) is skipped.
                if (separator > 0)
                {
                    settings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                }
            }
            return settings;
        }

        /// <summary>
        /// Takes one setting other than the yes/no ones; a value that doesn't parse keeps the default.
        /// </summary>
        private void ApplySetting(string key, string value)
        {
            // Keys not named here are ignored.
            if (key == "Language")
            {
                // The language is set before the menus are built, so the first T calls already use
                // it.
                Localization.TrySetLanguage(value);
            }
            else if (key == "LastTab")
            {
                startupSelectedTabText = value;
            }
            else if (key == "CustomFileDateSavedDateTime" &&
                     DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime saved))
            {
                // RoundtripKind with the "o" format that SaveSettings writes keeps the value's
                // DateTimeKind.
                customFileDateSavedDateTime = saved;
            }
            else if (key == "WindowBounds")
            {
                // Exactly four comma-separated integers are needed. Example: "120,80,700,600" sets
                // the location to (120,80) and the size to 700×600; any other shape leaves both
                // unchanged.
                string[] parts = value.Split(',');
                if (parts.Length == 4 &&
                    int.TryParse(parts[0], out int x) && int.TryParse(parts[1], out int y) &&
                    int.TryParse(parts[2], out int width) && int.TryParse(parts[3], out int height))
                {
                    lastNormalLocation = new Point(x, y);
                    lastNormalSize = new Size(width, height);
                }
            }
        }

        /// <summary>
        /// Rewrites the whole file each time: every yes/no flag first, then the four other keys.
        /// Any write error is swallowed.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                // bool's ToString writes "True" or "False", which LoadSettings parses back.
                var lines = BoolSettings().Select(flag => flag.Key + "=" + flag.Value.Get()).ToList();
                lines.Add("Language=" + Localization.CurrentLanguage);
                lines.Add("LastTab=" + startupSelectedTabText);
                lines.Add("CustomFileDateSavedDateTime=" + customFileDateSavedDateTime.ToString("o", CultureInfo.InvariantCulture));
                // Written even when nothing has been recorded, as "0,0,0,0". MainForm_Load treats
                // that zero size as no saved place.
                lines.Add($"WindowBounds={lastNormalLocation.X},{lastNormalLocation.Y},{lastNormalSize.Width},{lastNormalSize.Height}");
                File.WriteAllLines(settingsFile, lines);
            }
            catch
            {
                // ignore settings save errors
            }
        }

        /// <summary>
        /// Runs once, after the constructor and before the window first shows; from here on,
        /// setting changes are saved.
        /// </summary>
        private void MainForm_Load(object? sender, EventArgs e)
        {
            // Only the location is restored, because the size is fixed. Manual start position
            // stops the CenterScreen placement from overriding it.
            if (lastNormalSize.Width > 0 && lastNormalSize.Height > 0)
            {
                StartPosition = FormStartPosition.Manual;
                Location = lastNormalLocation;
            }

            // Set after the location is restored; from now on, moves and resizes are recorded and
            // menu toggles save.
            settingsLoaded = true;

            if (clipboardAutoStartEnabled)
            {
                StartClipboardLogging();
            }

            // Reloading the saved transfer queue waits until here, once the tabs and their
            // controls exist.
            LoadFileTransferStateIfNeeded();
        }

        /// <summary>
        /// Three outcomes: hide to the tray and cancel, cancel because the user said no, or shut
        /// down, saving the tab, settings and any running transfer.
        /// </summary>
        private void MainForm_FormClosing(object? sender, FormClosingEventArgs e)
        {
            // Closes not started by the user, such as a Windows shutdown, are treated like the
            // tray's exit, so they never turn into a hide.
            if (e.CloseReason != CloseReason.UserClosing)
            {
                trayExitRequested = true;
            }

            // With tray mode on, the title bar's close button only hides the window; the tray's
            // Изход is the way to exit.
            if (!trayExitRequested && minimizeToTrayEnabled)
            {
                e.Cancel = true;
                HideToTray();
                return;
            }

            if (warnOnExitEnabled && !ConfirmExit())
            {
                e.Cancel = true;
                // The flag is cleared, so after the user declines, a later close button click
                // hides to the tray again.
                trayExitRequested = false;
                return;
            }

            isShuttingDown = true;
            // A page without a Name is kept by its Text, which the start also matches.
            TabPage? selectedTab = mainTabs.SelectedTab;
            // Example: a page with Name "" and Text "Мрежа" is saved as "Мрежа", and the
            // constructor's lookup matches it by Text.
            startupSelectedTabText = selectedTab == null ? "" : (selectedTab.Name.Length > 0 ? selectedTab.Name : selectedTab.Text);
            // Settings are saved before the clipboard and transfer are stopped, so a failure while
            // stopping cannot lose the chosen tab.
            SaveSettings();
            StopClipboardLogging();
            if (fileTransferRunning)
            {
                // The running transfer is cancelled and its queue state saved, so
                // LoadFileTransferStateIfNeeded can pick it up next time.
                fileTransferCts?.Cancel();
                SaveFileTransferState();
            }
            trayIcon.Visible = false;
        }

        /// <summary>
        /// A MessageBox can't translate its buttons, so the question has a small dialog of its own.
        /// </summary>
        private bool ConfirmExit()
        {
            // Enter chooses Да and Esc chooses Не, because of the accept and cancel buttons set
            // below.
            using var dialog = new Form
            {
                Text = T("Потвърждение"),
                FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition = FormStartPosition.CenterParent,
                MinimizeBox = false,
                MaximizeBox = false,
                ShowInTaskbar = false,
                ClientSize = new Size(340, 110)
            };
            var message = new Label { Text = T("Сигурни ли сте, че искате да излезете?"), Location = new Point(15, 15), Size = new Size(310, 40) };
            var yes = new Button { Text = T("Да"), DialogResult = DialogResult.Yes, Location = new Point(150, 68), Size = new Size(80, 28) };
            var no = new Button { Text = T("Не"), DialogResult = DialogResult.No, Location = new Point(245, 68), Size = new Size(80, 28) };
            dialog.Controls.AddRange(new Control[] { message, yes, no });
            dialog.AcceptButton = yes;
            dialog.CancelButton = no;
            // A hidden form cannot own a dialog, so the owner is this only while the window is
            // visible; otherwise it has none.
            return dialog.ShowDialog(Visible ? this : null) == DialogResult.Yes;
        }

        /// <summary>
        /// Minimizing with tray mode on hides the window and shows the tray icon; without tray mode
        /// it minimizes as usual.
        /// </summary>
        private void MainForm_Resize(object? sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized && minimizeToTrayEnabled)
            {
                HideToTray();
            }
        }

        // Either change records the whole normal-state place: the size is set before these
        // handlers are attached, so a move alone must record it too. Until the window has loaded,
        // the moves are the start's own (centring), not a place to keep.
        private void MainForm_LocationChanged(object? sender, EventArgs e)
        {
            MainForm_SizeChanged(sender, e);
        }

        /// <summary>
        /// Minimized or maximized states are not recorded, so WindowBounds always holds the last
        /// normal-state place.
        /// </summary>
        private void MainForm_SizeChanged(object? sender, EventArgs e)
        {
            if (settingsLoaded && WindowState == FormWindowState.Normal)
            {
                lastNormalLocation = Location;
                lastNormalSize = Size;
            }
        }

        /// <summary>
        /// Hidden rather than minimized, so the window leaves the taskbar; the tray icon becomes
        /// the way back.
        /// </summary>
        private void HideToTray()
        {
            Hide();
            trayIcon.Visible = true;
        }

        /// <summary>
        /// Show, then Normal, then Activate: the window is shown, un-minimized and brought to the
        /// front before the tray icon is hidden.
        /// </summary>
        private void RestoreFromTray()
        {
            Show();
            WindowState = FormWindowState.Normal;
            Activate();
            trayIcon.Visible = false;
        }

        /// <summary>
        /// CreateSubKey opens the key, or creates it if it is missing. The path is quoted so that a
        /// path with spaces still runs as one command.
        /// </summary>
        private static void SetRunAtStartup(bool enabled)
        {
            using RegistryKey key = Registry.CurrentUser.CreateSubKey(RunAtStartupKeyPath);
            if (enabled)
            {
                key.SetValue(RunAtStartupValueName, "\"" + Application.ExecutablePath + "\"");
            }
            else
            {
                // The false argument means a missing value is not an error, so turning the setting
                // off twice is harmless.
                key.DeleteValue(RunAtStartupValueName, false);
            }
        }

        /// <summary>
        /// The tab strip is one row; when its headers don't fit, the native control adds an up-down
        /// child whose arrows scroll it. That child is hooked so each click re-checks the arrows.
        /// </summary>
        private void UpdateTabHeaderScrollButtons(TabControl tabs)
        {
            try
            {
                // Before the handle exists there is no native tab strip to search, so the
                // HandleCreated handler calls this again later.
                if (!tabs.IsHandleCreated)
                {
                    return;
                }

                // Searches the tab control's own child windows for the up-down class; it is
                // present only while the headers have needed scrolling.
                IntPtr upDown = FindWindowEx(tabs.Handle, IntPtr.Zero, "msctls_updown32", null);
                if (upDown != IntPtr.Zero)
                {
                    // The hook is made once and attached again each time, since the native control
                    // can recreate the up-down child.
                    tabHeaderUpDownHook ??= new TabHeaderUpDownHook(this, tabs);
                    tabHeaderUpDownHook.Attach(upDown);
                }
                AdjustTabHeaderScrollButtons(tabs);
            }
            catch
            {
                // no native up-down window here
            }
        }

        /// <summary>
        /// The arrows stay shown while any header lies outside the strip, so every tab can be
        /// reached; they are hidden once all headers fit.
        /// </summary>
        private void AdjustTabHeaderScrollButtons(TabControl tabs)
        {
            // Errors are swallowed because it runs from resize and selection events.
            try
            {
                IntPtr upDown = FindWindowEx(tabs.Handle, IntPtr.Zero, "msctls_updown32", null);
                if (upDown == IntPtr.Zero || tabs.TabCount == 0)
                {
                    return;
                }

                // The strip overflows when the first header has been scrolled past the left edge,
                // or the last header ends beyond the client width. Either case keeps the arrows
                // visible.
                bool overflow = tabs.GetTabRect(0).Left < 0 || tabs.GetTabRect(tabs.TabCount - 1).Right > tabs.ClientSize.Width;
                NativeMethods.ShowWindow(upDown, overflow ? NativeMethods.SW_SHOW : NativeMethods.SW_HIDE);
            }
            catch
            {
            }
        }

        private void ScheduleUpDownRedraw(IntPtr upDownHandle)
        {
            try
            {
                // Posted with BeginInvoke so the repaint runs after the current message finishes.
                // A null rectangle with erase true marks the whole up-down window for repaint.
                // BeginInvoke throws if the form has no handle yet, and that is caught.
                BeginInvoke(new Action(() => NativeMethods.InvalidateRect(upDownHandle, IntPtr.Zero, true)));
            }
            catch
            {
            }
        }
    }
}
