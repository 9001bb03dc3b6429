/*
 * Lists 18 missions as the values of one option item, starting on the mission last stored for the
 * chosen mode. Entries for locked missions are greyed, and in trial mode every entry but the first
 * is greyed too. Each Update reads the selected entry's colour: grey or dark red switches accept
 * off (None) for that frame, and any other colour restores Next.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;

using System.Xml.Serialization;

namespace Heavy_Payload
{
    // class definition
    public class SelectMission : Menu
    {
        // enumerations
        public enum Selections { None = -1, Mission, Next, Back }


        // fields
        private int fMissionIndex;


        // constructors
        public SelectMission(Game.Modes aMode) :
            base(
            new Vector2(0.5f * Engine.Resolution.X, 0.25f * Engine.Resolution.Y),
            "Backgrounds/Main-2a",
            null,
            "Select Mission",
            new Vector2(0.0f, 0.0f))
        {
            // add items
            fMissionIndex = AddItem("01: CONSTRUCTION SITE", new Vector2(0.0f, 80.0f));
            // Each name is appended to the option at fMissionIndex, so value i is mission i
            // counted from 0.
            AddItem(fMissionIndex, "02: REFINERY");
            AddItem(fMissionIndex, "03: BARRACKS");
            AddItem(fMissionIndex, "04: MUNITIONS FACTORY");
            AddItem(fMissionIndex, "05: POWER PLANT");
            AddItem(fMissionIndex, "06: AIRFIELD");
            AddItem(fMissionIndex, "07: TANK FACTORY");
            AddItem(fMissionIndex, "08: TEST FACILITY");
            AddItem(fMissionIndex, "09: OIL REFINERY");

            // Entries 9 to 17 form the second round; in advanced play these start on the opposite
            // edge of the map, turned by pi.
            AddItem(fMissionIndex, "10: CONSTRUCTION SITE 2");
            AddItem(fMissionIndex, "11: REFINERY 2");
            AddItem(fMissionIndex, "12: BARRACKS 2");
            AddItem(fMissionIndex, "13: MUNITIONS FACTORY 2");
            AddItem(fMissionIndex, "14: POWER PLANT 2");
            AddItem(fMissionIndex, "15: AIRFIELD 2");
            AddItem(fMissionIndex, "16: TANK FACTORY 2");
            AddItem(fMissionIndex, "17: TEST FACILITY 2");
            AddItem(fMissionIndex, "18: OIL REFINERY 2");


            // set missions
            if (aMode == Game.Modes.Arcade)
                fOptions[fMissionIndex].Selection = Engine.Settings.ArcadeMission;
            else
                fOptions[fMissionIndex].Selection = Engine.Settings.AdvancedMission;


            // The loop runs over the option count (18) and indexes the mode's level array
            // directly, so that array needs at least as many entries; Settings.Load pads shorter
            // saved arrays to 18.
            for (int i = 0; i < fOptions[fMissionIndex].Options.Count; i++)
            {
                // arcade
                if (aMode == Game.Modes.Arcade)
                {
                    // locked mission or trial mode
                    if (Engine.Settings.ArcadeLevels[i] == Settings.Levels.Locked
                        || (Engine.TrialMode && i != 0))
                    {
                        // display grey text
                        fOptions[fMissionIndex].Options[i].Color = Color.Gray;
                    }
                }


                // advanced
                else
                {
                    // locked mission or trial mode
                    if (Engine.Settings.AdvancedLevels[i] == Settings.Levels.Locked
                        || (Engine.TrialMode && i != 0))
                    {
                        // display grey text
                        fOptions[fMissionIndex].Options[i].Color = Color.Gray;
                    }
                }
            }


            // set accept and back states
            fAccept = (int)Selections.Next;
            // The fAccept set here is only a starting value; Update overwrites it every frame from
            // the selected entry's colour.
            fBack = (int)Selections.Back;
        }


        // methods
        public override int Update(GameTime aGameTime)
        {
            // get mission
            int aMission = fOptions[fMissionIndex].Selection;


            // check for locked mission
            bool aLockedMission = fOptions[fMissionIndex].Options[aMission].Color == Color.Gray ||
                                  fOptions[fMissionIndex].Options[aMission].Color == Color.DarkRed;


            // lock/unlock mission
            fAccept = aLockedMission ? (int)Selections.None : (int)Selections.Next;


            // update menu
            return base.Update(aGameTime);
        }
    }
}
