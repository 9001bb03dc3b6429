/*
 * Builds a vertically stacked menu screen and turns input into a chosen index each frame. The
 * constructor and the Add methods share one layout cursor, fPosition, and each call moves it
 * downward, so titles, labels and items appear in the order they are added. Each item is an Option
 * that can hold several alternative values. Update moves focus between Options, lets each Option
 * handle its own input, and returns the index of whichever fired. Draw renders the pieces in a
 * fixed order, and GetSelectedValue reads an item's current value text.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace Heavy_Payload
{
    public class Menu
    {
        /// <summary>
        /// Layout cursor that starts at the constructor position and moves down past every title,
        /// label and item placed, so later additions land below earlier ones.
        /// </summary>
        protected Vector2 fPosition;

        protected Sprite fBackground;

        protected Sprite fBox;

        protected FontSprite fTitle;

        protected List<FontSprite> fLabels;

        protected List<Option> fOptions;

        /// <summary>
        /// Index of the focused Option; Update wraps it at both ends.
        /// </summary>
        protected int fSelection;

        /// <summary>
        /// Index that Update returns when Pad_A is clicked, overriding any Option that fired; -1,
        /// set by the constructor, turns this off.
        /// </summary>
        protected int fAccept;

        /// <summary>
        /// Same as fAccept but for Pad_B.
        /// </summary>
        protected int fBack;

        protected Audio fMoveAudio;
        protected Audio fSelectAudio;

        public Menu(Vector2 aPosition, string aBackgroundTextureName, string aBoxTextureName, string aTitle, Vector2 aOffset)
        {
            fPosition = aPosition;

            fBackground = null;
            fBox = null;
            fTitle = null;

            Vector2 extents;

            if (aBackgroundTextureName != null)
            {
                fBackground = new TextureSprite(aBackgroundTextureName);
                fBackground.Type = Sprite.Types.HUD;
                extents = fBackground.Extents();
                // Stretches the texture to a 1920x1080 area; for example, a 960x540 texture gets
                // scale (2, 2).
                fBackground.Scale = new Vector2(1920 / extents.X, 1080 / extents.Y);
                extents = fBackground.ScaledExtents();
                // Centers the stretched background on the screen; with a 1280x720 resolution and
                // 1920x1080 scaled extents it sits at (-320, -180), overhanging evenly on each
                // side.
                fBackground.Position = new Vector2(0.5f * (Engine.Resolution.X - extents.X), 
                                                   0.5f * (Engine.Resolution.Y - extents.Y));
                fBackground.Origin = Vector2.Zero;
                fBackground.Depth = 0.25f;
            }

            if (aBoxTextureName != null)
            {
                fBox = new TextureSprite(aBoxTextureName);
                fBox.Type = Sprite.Types.HUD;
                // The box takes the cursor before the title moves it, so its top edge is at the
                // constructor position, and the origin below centers it horizontally.
                fBox.Position = fPosition;
                extents = fBox.ScaledExtents();
                fBox.Origin = new Vector2(0.5f * extents.X, 0);
                fBox.Depth = 0.2f;
            }

            if (aTitle != null)
            {
                fTitle = new FontSprite20(aTitle);
                fTitle.Type = Sprite.Types.HUD;
                extents = fTitle.ScaledExtents();
                // Moves the cursor to the title's center, which is half its height plus an 18
                // pixel gap; a 30 pixel high title lands 33 below the box top, plus aOffset.
                fPosition.Y += 0.5f * extents.Y + 18;
                fPosition += aOffset;
                fTitle.Position = fPosition;
                fTitle.Depth = 0.1f;
                fTitle.Center();
            }

            fLabels = new List<FontSprite>();
            fOptions = new List<Option>();

            fSelection = 0;

            fAccept = -1;
            fBack = -1;

            fMoveAudio = new Audio("UI_Misc08");
            fSelectAudio = new Audio("UI_Misc12");
        }

        public void AddLabel(string aLabel, Vector2 aOffset)
        {
            FontSprite fontSprite = new FontSprite16(aLabel);
            fontSprite.Type = Sprite.Types.HUD;
            Vector2 extents = fontSprite.ScaledExtents();
            // The cursor advances half the label's height plus 1 before the label is placed at its
            // center, and again after, so the next element starts just below it.
            fPosition.Y += 0.5f * extents.Y + 1;
            fPosition += aOffset;
            fontSprite.Position = fPosition;
            fontSprite.Depth = 0.1f;
            fontSprite.Center();

            fLabels.Add(fontSprite);

            fPosition.Y += 0.5f * extents.Y + 1;
        }

        public int AddItem(string aItem, Vector2 aOffset)
        {
            Option option = new Option();
            option.Add(aItem);
            // Spacing uses the extents of the first value only, so values added later through
            // AddItem(int, string) do not move the rows; for example, 20 pixel high values put
            // consecutive items 22 apart.
            Vector2 extents = option.Extents;
            fPosition.Y += 0.5f * extents.Y + 1;
            fPosition += aOffset;
            option.Position = fPosition;
            fOptions.Add(option);

            fPosition.Y += 0.5f * extents.Y + 1;

            // This index is what Update returns when the item fires, and it is what AddItem(int,
            // string) and GetSelectedValue expect.
            return fOptions.Count - 1;
        }

        public void AddItem(int aIndex, string aItem)
        {
            // Adds an alternative value to an existing item; aIndex must be one that AddItem
            // returned, or the list indexer throws.
            fOptions[aIndex].Add(aItem);
        }

        public virtual int Update(GameTime aGameTime)
        {
            // -1 means nothing was chosen this frame.
            int index = -1;

            if (Engine.InputManager[InputManager.Inputs.Key_Up].Repeating == true ||
                    Engine.InputManager[InputManager.Inputs.Pad_D_Up].Repeating == true ||
                    (Engine.InputManager[InputManager.Inputs.Pad_LeftThumbstick_Y].Value > 0 &&
                     Engine.InputManager[InputManager.Inputs.Pad_LeftThumbstick_Y].Repeating == true))
            {
                fSelection--;
                // Wraps from the first item to the last.
                if (fSelection < 0)
                {
                    fSelection = fOptions.Count - 1;
                }
                fMoveAudio.Play(0.5f, 0.0f, 0.0f);
            }

            if (Engine.InputManager[InputManager.Inputs.Key_Down].Repeating == true ||
                    Engine.InputManager[InputManager.Inputs.Pad_D_Down].Repeating == true ||
                    (Engine.InputManager[InputManager.Inputs.Pad_LeftThumbstick_Y].Value < 0 &&
                     Engine.InputManager[InputManager.Inputs.Pad_LeftThumbstick_Y].Repeating == true))
            {
                fSelection++;
                // Wraps from the last item to the first.
                if (fSelection > fOptions.Count - 1)
                {
                    fSelection = 0;
                }
                fMoveAudio.Play(0.5f, 0.0f, 0.0f);
            }

            for (int i = 0; i < fOptions.Count; ++i)
            {
                // Only the focused Option gets Selected, which its keyboard and pad path needs
                // before it reacts. If several Options fire, the last index wins.
                fOptions[i].Selected = (i == fSelection);
                if (fOptions[i].Update(aGameTime) == true)
                {
                    index = i;
                }
            }

            // The accept and back shortcuts run after the item loop, so they override any item
            // that fired.
            if (fAccept != -1 && Engine.InputManager[InputManager.Inputs.Pad_A].Clicked == true)
            {
                index = fAccept;
                fSelectAudio.Play(0.5f, 0.0f, 0.0f);

            }
            if (fBack != -1 && Engine.InputManager[InputManager.Inputs.Pad_B].Clicked == true)
            {
                index = fBack;
                fSelectAudio.Play(0.5f, 0.0f, 0.0f);
            }

            return index;
        }

        public virtual void Draw(GameTime aGameTime)
        {
            if (fBackground != null)
            {
                fBackground.Draw(aGameTime);
            }

            if (fBox != null)
            {
                fBox.Draw(aGameTime);
            }

            if (fTitle != null)
            {
                fTitle.Draw(aGameTime);
            }

            for (int i = 0; i < fLabels.Count; ++i)
            {
                fLabels[i].Draw(aGameTime);
            }

            for (int i = 0; i < fOptions.Count; ++i)
            {
                fOptions[i].Draw(aGameTime);
            }
        }

        public virtual string GetSelectedValue(int aSelection)
        {
            // Selection is the index of the item's current alternative value, which the player
            // changes with left and right.
            int value = fOptions[aSelection].Selection;

            return fOptions[aSelection].Options[value].Text;
        }
    }
}
