/*
 * Shows the failed-mission menu with TRY AGAIN and QUIT, plus an animated tally of what was
 * destroyed. Start lays out one hidden icon and count label per kill entry, three to a row. Update
 * then reveals them one entry at a time, raising the shown count by one per step with a sound.
 * Steps begin 15 frames apart and quicken to 3, then the next entry starts at 15 again. The base
 * menu's input runs on every frame, so a choice can be made before the tally ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;

namespace Heavy_Payload
{
    // class definition
    public class GameLose : Menu
    {
        // enumerations
        public enum Selections { None = -1, Replay, Quit }


        // fields
        protected List<TextureSprite> fKills;
        /// <summary>
        /// Parallel to fKills: entry i labels icon i.
        /// </summary>
        protected List<FontSprite> fKillCounts;
        /// <summary>
        /// Counts shown so far; each climbs one step at a time to the matching fKillCounters entry.
        /// </summary>
        protected List<int> fCurrentKillCounters;
        protected List<int> fKillCounters;

        /// <summary>
        /// Entry being tallied; once it equals fKills.Count the tally is done and Update only runs
        /// the menu.
        /// </summary>
        protected int fKillIndex;
        /// <summary>
        /// Frames between steps, from 15 down to 3.
        /// </summary>
        protected int fKillSpeed;
        protected int fKillTimer;

        protected Audio fKillAudio;


        // constructors
        public GameLose() :
            base(
            new Vector2(0.5f * Engine.Resolution.X, 0.25f * Engine.Resolution.Y),
            "Overlays/Fade",
            null,
            "Your mission was a failure!",
            new Vector2(0.0f, 0.0f))
        {
            // Added in the order of Selections: Replay, then Quit.
            AddItem("TRY AGAIN", new Vector2(0.0f, 400.0f));
            AddItem("QUIT", new Vector2(0.0f, 5.0f));


            fKills = new List<TextureSprite>();
            fKillCounts = new List<FontSprite>();
            fCurrentKillCounters = new List<int>();
            fKillCounters = new List<int>();

            fKillIndex = 0;
            fKillSpeed = 15;
            fKillTimer = 0;

            fKillAudio = new Audio("UI_Misc17");
        }


        // methods
        public void Start(List<Enemy> aKills, List<int> aKillCounters)
        {
            // local variables
            TextureSprite aTextureSprite;
            FontSprite aFontSprite;
            Vector2 aPosition = fTitle.Position;
            Vector2 aExtents = new Vector2(6.0f * 120.0f, 9.0f * 60.0f);


            // The grid spans 720 (6 * 120), so its left column sits 385 left of the title: a title
            // at X 960 puts the columns at 575, 875 and 1175.
            aPosition.X = fTitle.Position.X - 0.5f * aExtents.X - 25.0f;
            // aExtents is reused for the title's scaled size, so the first row starts 50 below the
            // title's lower edge.
            aExtents = fTitle.ScaledExtents();
            aPosition.Y = aPosition.Y + 0.5f * aExtents.Y + 50.0f;


            // clear fKills
            fKills.Clear();
            // Cleared so that a second Start replaces the old tally instead of adding to it.
            fKillCounts.Clear();
            fCurrentKillCounters.Clear();
            fKillCounters.Clear();

            // set fKilIndex
            fKillIndex = 0;

            // set fKillSpeed
            fKillSpeed = 15;

            // set fKillTimer
            fKillTimer = 0;


            // generate image of kill
            for (int i = 0; i < aKills.Count; i++)
            {
                // make sprite
                aTextureSprite = new TextureSprite(aKills[i].Sprite.Texture);
                aTextureSprite.Type = Sprite.Types.HUD;
                aTextureSprite.Color = aKills[i].Sprite.Color;
                // Index i goes to column i % 3 and row i / 3: index 4 sits 300 right and 75 down
                // from the first icon.
                aTextureSprite.Position = aPosition + new Vector2((i % 3) * 300.0f, (i / 3) * 75.0f);
                aTextureSprite.Scale = (aKills[i] is Target) ? new Vector2(0.3333f, 0.3333f) : new Vector2(0.3333f, 0.3333f);
                aTextureSprite.Depth = 0.15f;
                aTextureSprite.Shadow = true;
                // Hidden until Update reaches this entry.
                aTextureSprite.Visible = false;
                aTextureSprite.Center();

                // add sprite
                fKills.Add(aTextureSprite);


                // create FontSprite
                aFontSprite = new FontSprite20("");
                aFontSprite.Type = Sprite.Types.HUD;
                // The count label sits 75 right of its icon and half a row (37.5) higher.
                aFontSprite.Position = aPosition + new Vector2((i % 3) * 300.0f + 75.0f, (i / 3) * 75.0f - 37.5f);
                aFontSprite.Depth = 0.15f;
                aFontSprite.Visible = false;
                aFontSprite.Center();

                // add FontSprite
                fKillCounts.Add(aFontSprite);
                fCurrentKillCounters.Add(0);
                // aKillCounters is read at the same index as aKills, so it needs at least as many
                // entries.
                fKillCounters.Add(aKillCounters[i]);
            }
        }
        /// <summary>
        /// An entry whose target count is zero goes straight to the else branch, so its icon and
        /// label are never shown.
        /// </summary>
        public override int Update(GameTime aGameTime)
        {
            // check for more enemies to display
            if (fKillIndex < fKills.Count)
            {
                // display enemy, or next counter
                if (fCurrentKillCounters[fKillIndex] < fKillCounters[fKillIndex])
                {
                    // update fKillTimer
                    fKillTimer++;


                    // display enemy, or next counter
                    if (fKillTimer >= fKillSpeed)
                    {
                        // show enemy
                        fKills[fKillIndex].Visible = true;
                        fKillCounts[fKillIndex].Visible = true;


                        // increment total
                        fCurrentKillCounters[fKillIndex]++;
                        // Shown as "x" followed by the count, e.g. x3.
                        fKillCounts[fKillIndex].Text = "x" + fCurrentKillCounters[fKillIndex];


                        // play sound
                        fKillAudio.Play(0.5f, 0.0f, 0.0f);


                        // reset fKillTimer
                        fKillTimer = 0;
                        
                        // Each step cuts a frame from the wait: 15, 14, 13 and so on, down to 3.
                        if (fKillSpeed > 3)
                            fKillSpeed--;
                    }
                }
                else
                {
                    // reset fKillSpeed
                    fKillSpeed = 15;


                    // reset fKillTimer
                    fKillTimer = 0;


                    // start next enemey counter
                    fKillIndex++;
                }
            }


            // return selection
            return base.Update(aGameTime);
        }
        /// <summary>
        /// Icons and counts are drawn before the base menu.
        /// </summary>
        public override void Draw(GameTime aGameTime)
        {
            // draw images of enemies
            for (int i = 0; i < fKills.Count; i++)
                fKills[i].Draw(aGameTime);

            // draw counts of kills
            for (int i = 0; i < fKillCounts.Count; i++)
                fKillCounts[i].Draw(aGameTime);


            // draw parent
            base.Draw(aGameTime);
        }

        public override string GetSelectedValue(int aSelection)
        {
            return base.GetSelectedValue(aSelection);
        }
    }
}
