using System.Collections.Generic;

namespace BRATAZO.Dalie64PlugIn
{
    /// <summary>
    /// The DALI gateway, one per process: 16 groups and 64 ECGs, each at its own index.
    /// </summary>
    public class Dalie64Controller
    {
        public static readonly Dalie64Controller Instance = new Dalie64Controller();

        public List<Group> Groups { get; private set; }
        public List<ECG> ECGs { get; private set; }

        private Dalie64Controller()
        {
            Groups = new List<Group>();
            for (int i = 0; i < 16; i++) { Groups.Add(new Group(i)); }
            ECGs = new List<ECG>();
            for (int i = 0; i < 64; i++) { ECGs.Add(new ECG(i)); }
        }
    }
}
