namespace BRATAZO.Dalie64PlugIn
{
    /// <summary>
    /// An item of the DALI controller that a template can hold as a member: a group (index 0 to
    /// 15) or an ECG (index 0 to 63).
    /// </summary>
    public abstract class ControllerItem
    {
        public int Index { get; private set; }

        protected ControllerItem(int TheIndex)
        {
            Index = TheIndex;
        }
    }

    public class Group : ControllerItem
    {
        public Group(int TheIndex) : base(TheIndex) { }
    }

    public class ECG : ControllerItem
    {
        public ECG(int TheIndex) : base(TheIndex) { }
    }
}
