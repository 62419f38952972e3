using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;

namespace BeamerUtility;

/// <summary>
/// Interaction logic for BeamerWindow.xaml
/// </summary>
public partial class BeamerWindow
{
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="secondaryScreen">beeldscherm waarop standaard tool wordt weergegeven</param>
    public BeamerWindow(Screen? secondaryScreen)
    {
        InitializeComponent();

        WindowStartupLocation = WindowStartupLocation.Manual;

        // Hier niet in XAML zetten want dan krijg je constructor exception
        Loaded += (_, _) => { WindowState = WindowState.Maximized; };

        SetPosition(secondaryScreen);
    }

    public void SetTopRectangleFill(Brush? value)
    {
        if (TopRectangle != null)
        {
            TopRectangle.Fill = value;
        }
    }

    public void SetTopRectangleHeight(double value)
    {
        if (TopRectangle != null)
        {
            TopRectangle.Height = value;
        }
    }

    public void SetPosition(Screen? secondaryScreen)
    {
        if (secondaryScreen == null)
        {
            return;
        }

        // Only the top-left corner is set, from screen pixels in WPF units; the size comes from
        // maximizing on the screen that contains this point.
        var workingArea = secondaryScreen.WorkingArea;
        var dpi = VisualTreeHelper.GetDpi(this);

        Left = workingArea.Left / dpi.DpiScaleX;
        Top = workingArea.Top / dpi.DpiScaleY;
    }
}
