namespace Bratazo.Diagnostics
{
    /// <summary>
    /// Writes formatted lines to the .NET trace, each tagged with its source and method, under the
    /// given category.
    /// </summary>
    public class Trace
    {
        private string _category;
        private string _source;

        public Trace(string category, string source)
        {
            _category = category;
            _source = source;
        }

        public void WriteLine(string method, string format, params object[] args)
        {
            System.Diagnostics.Trace.WriteLine(_source + "." + method + ": " + string.Format(format, args), _category);
        }
    }
}
