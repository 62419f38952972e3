/*
 * Covers one non-primary screen with a bar along its top edge, using two BeamerWindow instances
 * placed on the same screen. Height and fill are stored and applied to both windows, so they
 * always look the same. The owner calls StayOnTop every 20 seconds, and that call swaps the two
 * windows to bring the bar back to the front.
 */
using System.Windows.Forms;
using System.Windows.Media;

namespace BeamerUtility;

public class NonPrimaryScreen
{
    private readonly Screen _screen;
    private BeamerWindow? _beamerWindow1;
    private BeamerWindow? _beamerWindow2;

    private double _beamerWindowTopRectangleHeight;
    private Brush? _beamerWindowTopRectangleFill;

    public NonPrimaryScreen(Screen screen, double beamerWindowTopRectangleHeight, Brush? beamerWindowTopRectangleFill)
    {
        _screen = screen;
        _beamerWindowTopRectangleHeight = beamerWindowTopRectangleHeight;
        _beamerWindowTopRectangleFill = beamerWindowTopRectangleFill;

        _beamerWindow1 = new BeamerWindow(screen);
        _beamerWindow1.Show();

        // The second window is created but not shown; it appears only briefly inside StayOnTop.
        _beamerWindow2 = new BeamerWindow(screen);

        SetTopRectangleHeight(_beamerWindowTopRectangleHeight);
        SetTopRectangleFill(_beamerWindowTopRectangleFill);
    }

    public void SetVisible(bool isVisible)
    {
        if (isVisible)
        {
            _beamerWindow1!.Show();
        }
        else
        {
            _beamerWindow1!.Hide();
        }
    }
    
    public void SetTopRectangleHeight(double beamerWindowTopRectangleHeight)
    {
        _beamerWindowTopRectangleHeight = beamerWindowTopRectangleHeight;
        
        _beamerWindow1!.SetTopRectangleHeight(_beamerWindowTopRectangleHeight);
        _beamerWindow2!.SetTopRectangleHeight(_beamerWindowTopRectangleHeight);
    }

    public void SetTopRectangleFill(Brush? beamerWindowTopRectangleFill)
    {
        _beamerWindowTopRectangleFill = beamerWindowTopRectangleFill;
        
        _beamerWindow1!.SetTopRectangleFill(_beamerWindowTopRectangleFill);
        _beamerWindow2!.SetTopRectangleFill(_beamerWindowTopRectangleFill);
    }

    public void StayOnTop()
    {
        // The second window is shown first so the bar stays visible while the first is hidden and
        // shown again. Showing it again puts it back in front, and then the second window is
        // hidden.
        _beamerWindow2!.SetPosition(_screen);
        _beamerWindow2.Show();

        _beamerWindow1!.Hide();
        _beamerWindow1.SetPosition(_screen);
        _beamerWindow1.Show();

        _beamerWindow2.Hide();
    }

    /// <summary>
    /// Close can run twice without error; after it, setupNonPrimaryScreens builds new instances
    /// instead of reusing this one.
    /// </summary>
    public void Close()
    {
        _beamerWindow1?.Close();
        _beamerWindow1 = null;
        
        _beamerWindow2?.Close();
        _beamerWindow2 = null;
    }
}
