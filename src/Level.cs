/*
 * Holds a level's mode string, mission number and objective array behind read-write properties
 * that store values with no checks.
 */
namespace Heavy_Payload
{
    // class definitions
    public class Level
    {
        // fields
        protected string fMode;
        protected int fMission;
        /// <summary>
        /// The array reference is stored and returned as is, so callers share one instance.
        /// </summary>
        protected Objective[] fObjectives;

        // constructors
        public Level() { }

        // methods
        public static Level Load(string aMode, int aMission)
        {
            return null;
        }

        public void Save()
        {
        }

        // properties
        public string Mode
        {
            get { return fMode; }
            set { fMode = value; }
        }

        public int Mission
        {
            get { return fMission; }
            set { fMission = value; }
        }

        public Objective[] Objectives
        {
            get { return fObjectives; }
            set { fObjectives = value; }
        }
    }
}
