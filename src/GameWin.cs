/*
 * Shows the mission-success menu and counts up the player's kills beneath the title. Start takes
 * the kill types and their totals and lays out a hidden icon and count label for each. Update then
 * raises one counter at a time: it reveals the pair on the first tick, plays a click each tick and
 * shortens the delay between ticks, then moves to the next type. Draw renders the icons and counts
 * before the base menu. base.Update runs every frame, so the menu responds while the tally is
 * still running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Heavy_Payload
{
    public class GameWin : Menu
    {
        protected List<TextureSprite> fKills;
        protected List<FontSprite> fKillCounts;

        protected List<int> fCurrentKillCounters;
        protected List<int> fKillCounters;

        protected int fKillIndex;
        protected int fKillSpeed;
        protected int fKillTimer;

        protected Audio fKillAudio;

        public enum Selections
        {
            None = -1,
            Continue,
            Quit
        }
        
        public GameWin()
            : base(new Vector2(0.5f * Engine.Resolution.X, 0.25f * Engine.Resolution.Y),
                   "Overlays/Fade",
                   null,
                   "Your mission was successful!",
                   new Vector2(0.0f, 0.0f))
        {
            AddItem("CONTINUE", new Vector2(0.0f, 400.0f));
            AddItem("QUIT", new Vector2(0.0f, 5.0f));


            fKills = new List<TextureSprite>();
            fKillCounts = new List<FontSprite>();
            fCurrentKillCounters = new List<int>();
            fKillCounters = new List<int>();
            fKillIndex = 0;
            fKillSpeed = 15;
            fKillTimer = 0;
            // UI_Misc17 has five pooled slots, so at most five ticks can sound at once.
            fKillAudio = new Audio("UI_Misc17");
        }
        
        /// <summary>
        /// aKillCounters needs at least aKills.Count entries, matched by index. Start can be called
        /// again, because it clears every list and resets the tally.
        /// </summary>
        public void Start(List<Enemy> aKills, List<int> aKillCounters)
        {
            TextureSprite kill;
            FontSprite killCount;

            Vector2 pos = fTitle.Position;
            Vector2 sizeOfWin = new Vector2(720.0f, 540.0f);
            pos.X = fTitle.Position.X - 0.5f * sizeOfWin.X;            
            // The grid's first cell starts half of the 720-wide area to the left of the title, and
            // 51 beyond half the title's scaled height below it.
            pos.Y = pos.Y + (0.5f * fTitle.ScaledExtents().Y + 51f);

            fKills.Clear();
            fKillCounts.Clear();
            fCurrentKillCounters.Clear();
            fKillCounters.Clear();

            fKillIndex = 0;
            fKillSpeed = 15;
            fKillTimer = 0;

            for (int i = 0; i < aKills.Count; i++)
            {
                kill = new TextureSprite(aKills[i].Sprite.Texture);
                kill.Type = Sprite.Types.HUD;
                kill.Color = aKills[i].Sprite.Color;
                // Three columns 300 apart and rows 75 apart. For example, i = 4 lands in column 1,
                // row 1, at offset (300, 75).
                kill.Position = pos + new Vector2(300f * (i % 3), 75f * (i / 3));
                kill.Scale = (aKills[i] is Target) ? new Vector2(0.3333f, 0.3333f) : new Vector2(0.3333f, 0.3333f);
                kill.Depth = 0.15f;
                kill.Shadow = true;
                kill.Visible = false;
                kill.Center();
                fKills.Add(kill);

                killCount = new FontSprite20("");
                killCount.Type = Sprite.Types.HUD;
                killCount.Position = pos + new Vector2(300f * (i % 3) + 75f, 75f * (i / 3) - 37.5f);
                killCount.Depth = 0.15f;
                killCount.Visible = false;
                killCount.Center();
                fKillCounts.Add(killCount);

                fCurrentKillCounters.Add(0);
                fKillCounters.Add(aKillCounters[i]);
            }
        }

        public override int Update(GameTime aGameTime)
        {
            if (fKillIndex < fKills.Count)
            {
                // A type with zero kills goes straight to the else branch, so its icon and count
                // stay hidden.
                if (fCurrentKillCounters[fKillIndex] < fKillCounters[fKillIndex])
                {
                    fKillTimer++;

                    // The delay starts at 15 updates and drops by one per tick to a floor of 3.
                    // Five kills therefore take 15+14+13+12+11 = 65 updates.
                    if (fKillTimer >= fKillSpeed)
                    {
                        fKills[fKillIndex].Visible = true;
                        fKillCounts[fKillIndex].Visible = true;
                        fCurrentKillCounters[fKillIndex]++;
                        fKillCounts[fKillIndex].Text = "x" + fCurrentKillCounters[fKillIndex];
                        fKillAudio.Play(0.5f, 0.0f, 0.0f);
                        fKillTimer = 0;
                        if (fKillSpeed > 3)
                        {
                            fKillSpeed--;
                        }
                    }
                }
                else
                {
                    // Reset so that each new type starts slowly again.
                    fKillSpeed = 15;
                    fKillTimer = 0;
                    fKillIndex++;
                }
            }

            return base.Update(aGameTime);
        }

        public override void Draw(GameTime aGameTime)
        {
            for (int i = 0; i < fKills.Count; i++)
            {
                fKills[i].Draw(aGameTime);
            }

            for (int i = 0; i < fKillCounts.Count; i++)
            {
                fKillCounts[i].Draw(aGameTime);
            }
            
            base.Draw(aGameTime);
        }

        public override string GetSelectedValue(int aSelection)
        {
            return base.GetSelectedValue(aSelection);
        }
    }
}
