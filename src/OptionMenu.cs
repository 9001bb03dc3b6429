/*
 * Builds the options menu with a targeting choice and a volume choice from 0 to 100 in steps of 5,
 * each preselected from Engine.Settings. fOptions[0] and fOptions[1] are the two option rows, in
 * the order they are added.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;

namespace Heavy_Payload
{
    public class OptionMenu : Menu
    {
        public enum Selections
        {
            None = -1,
            Targeting,
            Volume,
            Accept,
            Cancel
        }

        public OptionMenu() :
            base(new Vector2(0.5f * Engine.Resolution.X, 0.25f * Engine.Resolution.Y),
                 "Backgrounds/Main-2a",
                 null,
                 "Options",
                 new Vector2(0.0f, 0.0f))
        {
            AddLabel("TARGETING", new Vector2(0, 50));
            
            int targeting = AddItem("SIMPLE", new Vector2(0, 0));
            AddItem(targeting, "CROSSHAIRS");

            string savedValue = (Engine.Settings.TargetMode == Settings.TargetModes.Simple) ? "SIMPLE" : "CROSSHAIRS";

            for (int i = 0; i < fOptions[0].Options.Count; i++)
            {
                if (fOptions[0].Options[i].Text == savedValue)
                {
                    fOptions[0].Selection = i;
                }
            }

            AddLabel("VOLUME", new Vector2(0, 0));

            int volume = -1;
            for (int percent = 0; percent <= 100; percent += 5)
            {
                // The first AddItem creates the row and returns its index, and later values are
                // appended to that row, giving 21 entries.
                if (volume == -1)
                {
                    volume = AddItem(percent.ToString(), new Vector2(0, 0));
                }
                else
                {
                    AddItem(volume, percent.ToString());
                }
            }

            // Turns the volume into a percentage rounded down to a multiple of 5; for example,
            // 0.73 becomes 14 and then 70. If no entry's text matches, the default selection
            // stays.
            savedValue = (5 * (int)(20 * Engine.Settings.Volume)).ToString();

            for (int i = 0; i < fOptions[1].Options.Count; i++)
            {
                if (fOptions[1].Options[i].Text == savedValue)
                {
                    fOptions[1].Selection = i;
                }
            }

            // These values match Selections.Accept and Selections.Cancel.
            this.fAccept = 2;
            this.fBack = 3;
        }
    }
}
