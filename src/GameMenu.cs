/*
 * Builds the pause menu: a faded overlay titled Paused, anchored at half the screen's width and a
 * quarter of its height whatever the resolution, holding a RESUME and a QUIT item.
 */
using Microsoft.Xna.Framework;

namespace Heavy_Payload
{
    /// <summary>
    /// Pause menu over a mission; Play maps RESUME (0) and QUIT (1).
    /// </summary>
    public class GameMenu : Menu
    {
        public enum Selections
        {
            None = -1,
            Resume,
            Quit
        }

        public GameMenu()
            : base(new Vector2(0.5f * Engine.Resolution.X, 0.25f * Engine.Resolution.Y),
                   "Overlays/Fade",
                   null,
                   "Paused",
                   new Vector2(0.0f, 0.0f))
        {
            AddItem("RESUME", new Vector2(0.0f, 80.0f));
            AddItem("QUIT", new Vector2(0.0f, 5.0f));
        }
    }
}
