using System.Windows;

namespace BeamerUtility;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App
{
    /// <summary>
    /// True once Windows ends the session, so that closing skips the hide-or-close question.
    /// </summary>
    public static bool ForceShutdown { get; private set; }

    /// <summary>
    /// Event handler voor het afmelden of afsluiten van Windows
    /// </summary>
    /// <param name="e">event eigenschappen</param>
    protected override void OnSessionEnding(SessionEndingCancelEventArgs e)
    {
        ForceShutdown = true;
        base.OnSessionEnding(e);
    }
}
