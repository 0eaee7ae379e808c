using System.Windows.Forms;

namespace BRATAZO.Dalie64PlugIn
{
    /// <summary>
    /// The base of the plug-in's content views.
    /// </summary>
    public class ContentView : UserControl
    {
    }
}
