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
            
            int s1 = AddItem("SIMPLE", new Vector2(0, 0));
            AddItem(s1, "CROSSHAIRS");

            string condition = (Engine.Settings.TargetMode == Settings.TargetModes.Simple) ? "SIMPLE" : "CROSSHAIRS";

            // Finds the option whose text matches the saved target mode; with no match the default
            // selection stays.
            for (int i = 0; i < fOptions[0].Options.Count; i++)
            {
                if (fOptions[0].Options[i].Text == condition)
                {
                    fOptions[0].Selection = i;
                }
            }

            AddLabel("VOLUME", new Vector2(0, 0));

            int s2 = -1;
            // Volume choices go from 0 to 100 in steps of 5, giving 21 entries with text like
            // "45".
            for (int n = 0; n <= 100; n += 5)
            {
                if (s2 == -1)
                {
                    s2 = AddItem(n.ToString(), new Vector2(0, 0));
                }
                else
                {
                    AddItem(s2, n.ToString());
                }
            }

            // Rounds the stored 0 to 1 volume down to a multiple of 5 so it matches an entry text.
            // Example: 0.47 gives 20 * 0.47 = 9.4, cast to 9, times 5 is "45".
            condition = (5 * (int)(20 * Engine.Settings.Volume)).ToString();

            for (int i = 0; i < fOptions[1].Options.Count; i++)
            {
                if (fOptions[1].Options[i].Text == condition)
                {
                    fOptions[1].Selection = i;
                }
            }

            // Indices follow the order the two option groups were added, matching Accept and
            // Cancel in Selections.
            this.fAccept = 2;
            this.fBack = 3;
        }
    }
}
