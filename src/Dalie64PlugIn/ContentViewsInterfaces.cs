/*
 * Declares the contracts that plug-in views implement: exposing a content view, being initialised
 * with a device and refreshed for an object, and reporting progress.
 */
using EIBA.Interop.EtecDOM;

namespace BRATAZO.Dalie64PlugIn
{
    internal interface IContent
    {
        ContentView ContentView { get; }
    }

    public interface IUpdateable
    {
        void Initialize(IDevice theDevice);
        void UpdateFor(object forThis);
    }

    public interface IProgressIndicator
    {
        void SetProgressValue(int value);
        void SetProgressText(string value);
        void ResetProgressIndicator();
    }
}
