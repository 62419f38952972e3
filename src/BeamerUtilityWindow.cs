using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using NotifyIcon = System.Windows.Forms.NotifyIcon;
using Screen = System.Windows.Forms.Screen;

namespace BeamerUtility;

/// <summary>
/// Interaction logic for BeamerUtilityWindow.xaml
///
/// Werkt alleen bij systeem met twee beeldschermen.
/// </summary>
public partial class BeamerUtilityWindow
{
    private NotifyIcon? _notifyIcon;
    private readonly List<NonPrimaryScreen> _nonPrimaryScreens;
    private Timer? _stayOnTopTimer;
    private Timer? _waitForBeamerTimer;
    private bool _isCloseMessageBoxOpen;

    private double _beamerWindowTopRectangleHeight = 8;
    private Brush _beamerWindowTopRectangleFill = new SolidColorBrush(Colors.Black);

    private int _allScreensCount;

    private const string CurrentVersion = "2024-10-06";
    private const int StayOnTopTimerIntervalInSeconds = 20;
    private const int WaitForBeamerTimerIntervalInSeconds = 5;
    private static bool UserIsVenueLaptop => Environment.UserName == "presenter";

    /// <summary>
    /// Constructor
    /// </summary>
    public BeamerUtilityWindow()
    {
        Title = UserIsVenueLaptop ? "Zaal Noord - Beamer" : "Beamer";

        _nonPrimaryScreens = new List<NonPrimaryScreen>();

        InitializeComponent();

        // Hyperlink met event handler voor het tonen van details
        var hyperlink = new Hyperlink();
        hyperlink.Click += handleSettingsHyperlinkOnClick;
        hyperlink.Inlines.Add(new Run { Text = "Instellingen" });

        // Voeg de hyperlink toe aan de SettingsTextBlock
        SettingsTextBlock.Inlines.Add(hyperlink);

        // Hyperlink met event handler voor het openen van de url
        var uri = new Uri("https://beamer-tool.example/software/beamerutility.htm");
        var hyperlink2 = new Hyperlink { NavigateUri = uri };
        hyperlink2.RequestNavigate += (_, e) =>
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            e.Handled = true;
        };
        hyperlink2.Inlines.Add(new Run { Text = "Informatie en updates" });
        // Voeg de hyperlink toe aan de InfoTextBlock
        InfoTextBlock.Inlines.Add(hyperlink2);

        InfoTextBlock.ToolTip = $"Versie {CurrentVersion}";

        // https://learn.microsoft.com/en-us/windows/win32/uxguide/inter-app-sys-tray
        // https://social.msdn.microsoft.com/Forums/vstudio/en-US/d5454b6e-1e8d-494b-a73a-0cb735bcb256/alternative-to-notifyicon-for-wpf?forum=wpf

        _notifyIcon = new NotifyIcon
        {
            Text = Title,
            // ReSharper disable once AssignNullToNotNullAttribute
            Icon = System.Drawing.Icon.ExtractAssociatedIcon(Environment.GetCommandLineArgs()[0]),
            Visible = true
        };
        _notifyIcon.Click += handleNotifyIconOnClick;
    }

    /// <summary>
    /// Event handler voor het laden van de window
    /// </summary>
    /// <param name="sender">afzender</param>
    /// <param name="e">event eigenschappen</param>
    private void handleWindowOnLoaded(object sender, RoutedEventArgs e)
    {
        // The main window starts hidden. Closing it is only possible after it is reopened from the
        // tray icon.
        Hide();

        _stayOnTopTimer = new Timer(TimeSpan.FromSeconds(StayOnTopTimerIntervalInSeconds).TotalMilliseconds);
        _stayOnTopTimer.Elapsed += handleStayOnTopTimerOnElapsed;

        _waitForBeamerTimer = new Timer(TimeSpan.FromSeconds(WaitForBeamerTimerIntervalInSeconds).TotalMilliseconds);
        _waitForBeamerTimer.Elapsed += handleWaitForBeamerTimerOnElapsed;
        _waitForBeamerTimer.Start();

        // Timer is gestart, maar event handler toont waarde niet meteen
        // Daarom direct aanroepen
        handleWaitForBeamerTimerOnElapsed(null, null);
    }

    /// <summary>
    /// Event handler voor het sluiten van de window
    /// </summary>
    /// <param name="sender">afzender</param>
    /// <param name="e">event eigenschappen</param>
    private void handleWindowOnClosing(object? sender, CancelEventArgs e)
    {
        // The close dialog is skipped when the whole app is being shut down, otherwise the prompt
        // would block exiting.
        if (App.ForceShutdown)
        {
            return;
        }

        // While the dialog is open both timer handlers do nothing, so overlays are not rebuilt or
        // raised in front of the question.
        _isCloseMessageBoxOpen = true;

        // Vraag confirmation en toon message box
        var messageBoxResult = MessageBox.Show(this,
            "Wil je deze tool verbergen i.p.v. afsluiten? Als je deze tool afsluit dan is de OPS streep zichtbaar op het beamerscherm." + Environment.NewLine +
            Environment.NewLine + "Kies ‘Ja’ voor verbergen of ‘Nee’ voor afsluiten.", "Verbergen of afsluiten?",
            MessageBoxButton.YesNoCancel, MessageBoxImage.Question);

        // Check the user's choice
        e.Cancel = messageBoxResult == MessageBoxResult.Yes || messageBoxResult == MessageBoxResult.Cancel;

        if (messageBoxResult == MessageBoxResult.Yes)
        {
            WindowState = WindowState.Minimized;
        }

        _isCloseMessageBoxOpen = false;
    }

    /// <summary>
    /// Event handler voor het sluiten van de window
    /// </summary>
    /// <param name="sender">afzender</param>
    /// <param name="e">event eigenschappen</param>
    private void handleWindowOnClosed(object? sender, EventArgs e)
    {
        // ReSharper disable PossibleNullReferenceException
        _waitForBeamerTimer!.Stop();
        _waitForBeamerTimer = null;

        _stayOnTopTimer!.Stop();
        _stayOnTopTimer = null;

        foreach (var nonPrimaryScreen in _nonPrimaryScreens)
        {
            nonPrimaryScreen.Close();
        }

        _notifyIcon!.Visible = false;
        _notifyIcon = null;
        // ReSharper restore PossibleNullReferenceException
    }

    /// <summary>
    /// Event handler voor de timer die de beeldschermen boven houdt
    /// </summary>
    /// <param name="sender">afzender</param>
    /// <param name="e">event eigenschappen</param>
    private void handleStayOnTopTimerOnElapsed(object? sender, ElapsedEventArgs e)
    {
        // Dit event handler wordt (soms) aangeroepen als de _stayOnTopTimer al gestopt is
        if (_stayOnTopTimer == null || IsVisible || _isCloseMessageBoxOpen)
        {
            return;
        }

        // Opnieuw in de juiste thread zetten
        Dispatcher.Invoke(() =>
        {
            if (SwitchCheckBox.IsChecked.GetValueOrDefault())
            {
                // A changed screen count means a beamer was added or removed; the overlays are
                // then rebuilt instead of being raised again, because they may point at a screen
                // that no longer exists.
                if (_allScreensCount == Screen.AllScreens.Length)
                {
                    foreach (var nonPrimaryScreen in _nonPrimaryScreens)
                    {
                        nonPrimaryScreen.StayOnTop();
                    }
                }
                else
                {
                    // Aantal schermen is gewijzigd
                    setupNonPrimaryScreens();
                }
            }
        });
    }

    /// <summary>
    /// Event handler voor de timer die wacht tot er een beeldscherm beschikbaar is.
    /// </summary>
    /// <param name="sender">afzender</param>
    /// <param name="e">event eigenschappen</param>
    private void handleWaitForBeamerTimerOnElapsed(object? sender, ElapsedEventArgs? e)
    {
        // Dit event handler wordt (soms) aangeroepen als de _waitForBeamerTimer al gestopt is
        if (_waitForBeamerTimer == null || _isCloseMessageBoxOpen || !hasSecondaryScreen())
        {
            return;
        }

        _waitForBeamerTimer.Stop();

        // Opnieuw in de juiste thread zetten
        Dispatcher.Invoke(() =>
        {
            NoBeamerLabel.Visibility = Visibility.Collapsed;
            ControlsStackPanel.Visibility = Visibility.Visible;
            SettingsTextBlock.Visibility = Visibility.Visible;
            SwitchCheckBox.IsChecked = true;
            setupNonPrimaryScreens();
        });

        // Runs only after the overlays exist, so the stay-on-top handler compares against the screen
        // count that they were built for.
        _stayOnTopTimer!.Start();
    }

    /// <summary>
    /// Always discards every overlay and creates new ones from the current screen list, using the
    /// stored height and fill so that settings survive a screen change. The count stored here is
    /// what the stay-on-top timer compares against.
    /// </summary>
    private void setupNonPrimaryScreens()
    {
        var allScreens = Screen.AllScreens;
        _allScreensCount = allScreens.Length;

        foreach (var nonPrimaryScreen in _nonPrimaryScreens)
        {
            nonPrimaryScreen.Close();
        }

        _nonPrimaryScreens.Clear();

        foreach (var screen in allScreens.Where(s => !s.Primary))
        {
            var nonPrimaryScreen = new NonPrimaryScreen(screen, _beamerWindowTopRectangleHeight, _beamerWindowTopRectangleFill);
            _nonPrimaryScreens.Add(nonPrimaryScreen);
        }
    }

    /// <summary>
    /// Event handler voor de NotifyIcon
    /// </summary>
    /// <param name="sender">afzender</param>
    /// <param name="e">event eigenschappen</param>
    private void handleNotifyIconOnClick(object? sender, EventArgs e)
    {
        // In Taakbalk tonen
        Show();

        // Terugzetten
        WindowState = WindowState.Normal;

        // Focus op het venster
        Activate();
    }

    /// <summary>
    /// Event handler voor de Hyperlink (voor settings)
    /// </summary>
    /// <param name="sender">afzender</param>
    /// <param name="e">event eigenschappen</param>
    private void handleSettingsHyperlinkOnClick(object sender, RoutedEventArgs e)
    {
        // Instellingen tekst is een hyperlink, kan volgens mij niet direct aan checkbox worden gekoppeld
        SettingsTextBlock.Visibility = Visibility.Collapsed;
        TestingCheckBox.Visibility = Visibility.Visible;
        LineStackPanel.Visibility = Visibility.Visible;
    }

    /// <summary>
    /// Event handler voor de SwitchCheckBox checkbox
    /// </summary>
    /// <param name="sender">afzender</param>
    /// <param name="e">event eigenschappen</param>
    private void handleSwitchCheckBoxOnClick(object sender, RoutedEventArgs e)
    {
        if (sender is not CheckBox checkBox)
        {
            return;
        }

        foreach (var nonPrimaryScreen in _nonPrimaryScreens)
        {
            nonPrimaryScreen.SetVisible(checkBox.IsChecked.GetValueOrDefault());
        }
    }

    /// <summary>
    /// Event handler voor de TestingCheckBox checkbox
    /// </summary>
    /// <param name="sender">afzender</param>
    /// <param name="e">event eigenschappen</param>
    private void handleTestingCheckBoxOnClick(object sender, RoutedEventArgs e)
    {
        if (sender is not CheckBox checkBox)
        {
            return;
        }

        // A yellow bar makes the covered strip visible while adjusting the height; black hides it
        // during normal use.
        _beamerWindowTopRectangleFill = checkBox.IsChecked.GetValueOrDefault() ? new SolidColorBrush(Colors.Yellow) : new SolidColorBrush(Colors.Black);

        foreach (var nonPrimaryScreen in _nonPrimaryScreens)
        {
            nonPrimaryScreen.SetTopRectangleFill(_beamerWindowTopRectangleFill);
        }
    }

    /// <summary>
    /// Event handler voor de HeightTextBox textbox
    /// </summary>
    /// <param name="sender">afzender</param>
    /// <param name="e">event eigenschappen</param>
    private void handleHeightTextBoxOnTextChanged(object sender, TextChangedEventArgs e)
    {
        if (sender is not TextBox textBox)
        {
            return;
        }

        // Text that does not parse, such as an empty box, or a negative value keeps the last valid
        // height.
        if (!double.TryParse(textBox.Text, out var value) || value < 0)
        {
            return;
        }

        _beamerWindowTopRectangleHeight = value;
        
        foreach (var nonPrimaryScreen in _nonPrimaryScreens)
        {
            nonPrimaryScreen.SetTopRectangleHeight(_beamerWindowTopRectangleHeight);
        }
    }

    /// <summary>
    /// True when at least one monitor is not the primary one; the primary screen never gets an
    /// overlay.
    /// </summary>
    private static bool hasSecondaryScreen() => Screen.AllScreens.Any(s => !s.Primary);

    /// <summary>
    /// Event handler voor het minimaliseren naar het systeemvak
    /// </summary>
    /// <param name="e">event eigenschappen</param>
    protected override void OnStateChanged(EventArgs e)
    {
        // Alleen verbergen bij minimaliseren en niet verbergen bij afsluiten
        if (WindowState == WindowState.Minimized)
        {
            Hide();
        }

        // Tonen en verbergen van het icoon in het systeemvak
        if (_notifyIcon != null)
        {
            // The tray icon is shown only while minimized, so clicking it is the way back to the
            // window.
            _notifyIcon.Visible = WindowState == WindowState.Minimized;
        }

        base.OnStateChanged(e);
    }
}
