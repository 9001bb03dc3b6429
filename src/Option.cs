/*
 * Implements one menu entry that holds a list of alternative values and shows only the current
 * one, with left and right arrows for stepping between them and a highlight bar behind it. Each
 * value's text color doubles as its state: White is enabled, Gray is disabled, and DarkGray or
 * DarkRed are their highlighted forms. Every Update first clears the previous frame's highlight.
 * It then takes either the mouse path or the keyboard and pad path, moves the selection, reapplies
 * the highlight and reports whether the entry was activated this frame. Add and the Position
 * setter keep the arrows and highlight placed around the widest value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace Heavy_Payload
{
    public class Option
    {
        /// <summary>
        /// Center point shared by every value label, the highlight and the arrow row.
        /// </summary>
        private Vector2 fPosition;

        private Sprite fLeftSprite;
        private List<FontSprite> fOptions;
        private Sprite fHighlightSprite;
        private Sprite fRightSprite;

        /// <summary>
        /// Index into fOptions of the value shown; the stepping code clamps it to the list instead
        /// of wrapping.
        /// </summary>
        private int fSelection;

        /// <summary>
        /// Set by the owning menu; the keyboard and pad path ignores input while it is false.
        /// </summary>
        private bool fSelected;

        /// <summary>
        /// Width of the widest value and height of the tallest value added, used to place the
        /// arrows and size the highlight.
        /// </summary>
        private Vector2 fExtents;

        protected Audio fMoveAudio;
        protected Audio fSelectAudio;

        public Option()
        {
            Initialize();
        }

        public Option(string aLabel)
        {
            Initialize();
            Add(aLabel);
        }

        private void Initialize()
        {
            fPosition = new Vector2(0, 0);

            fLeftSprite = new TextureSprite("Sprites/Arrow-Left");
            fLeftSprite.Type = Sprite.Types.HUD;
            fLeftSprite.Scale = new Vector2(1.5f, 1.5f);
            fLeftSprite.Depth = 0.1f;
            fLeftSprite.Shadow = true;
            fLeftSprite.ShadowOffset = new Vector2(1.0f, 1.0f);
            fLeftSprite.Center();

            fOptions = new List<FontSprite>();

            // Add sets this sprite's Scale from the value extents, so the bar spans the text plus
            // a margin.
            fHighlightSprite = new TextureSprite("Sprites/Pixel");
            fHighlightSprite.Type = Sprite.Types.HUD;
            fHighlightSprite.Scale = new Vector2(1, 1);
            fHighlightSprite.Depth = 0.15f;
            fHighlightSprite.Shadow = true;
            fHighlightSprite.ShadowOffset = new Vector2(1.0f, 1.0f);
            fHighlightSprite.Center();
            // Hidden until an update finds this entry focused or hovered.
            fHighlightSprite.Visible = false;

            fRightSprite = new TextureSprite("Sprites/Arrow-Right");
            fRightSprite.Type = Sprite.Types.HUD;
            fRightSprite.Scale = new Vector2(1.5f, 1.5f);
            fRightSprite.Depth = 0.1f;
            fRightSprite.Shadow = true;
            fRightSprite.ShadowOffset = new Vector2(1.0f, 1.0f);
            fRightSprite.Center();

            fSelection = 0;

            fSelected = false;

            fExtents = new Vector2(0, 0);

            fMoveAudio = new Audio("UI_Misc08");
            fSelectAudio = new Audio("UI_Misc12");
        }

        public void Add(string aLabel)
        {
            Add(aLabel, true);
        }

        public void Add(string aLabel, bool aEnabled)
        {
            FontSprite fontSprite = new FontSprite16(aLabel);         
            // Gray marks a disabled value, which can be highlighted but never fires.
            fontSprite.Color = (aEnabled == true) ? Color.White : Color.Gray;
            fontSprite.Type = Sprite.Types.HUD;
            fontSprite.Position = fPosition;
            fontSprite.Depth = 0.1f;
            fontSprite.Center();

            Vector2 extents = fontSprite.ScaledExtents();
            // Width and height grow independently to the largest seen; values of 60x20 and 100x18
            // give 100x20.
            if (extents.X > fExtents.X)
            {
                fExtents.X = extents.X;
            }
            if (extents.Y > fExtents.Y)
            {
                fExtents.Y = extents.Y;
            }

            fHighlightSprite.Position = new Vector2(fPosition.X + 2, fPosition.Y);
            // The highlight scale is 10 more than the widest value and 4 more than the tallest;
            // 100x20 extents give (110, 24).
            fHighlightSprite.Scale = new Vector2(fExtents.X + 10, fExtents.Y + 4);

            // Arrows sit 20 beyond the half width; with a width of 100 and an X of 500 they are at
            // 430 and 570.
            fLeftSprite.Position = new Vector2(fPosition.X - 0.5f * fExtents.X - 20, fPosition.Y);

            fRightSprite.Position = new Vector2(fPosition.X + 0.5f * fExtents.X + 20, fPosition.Y);

            fOptions.Add(fontSprite);
        }

        public bool Update(GameTime aGameTime)
        {
            // The mouse path and the keyboard and pad path are exclusive each frame, chosen by the
            // input manager's mode.
            if (Engine.InputManager.UseMouse == true)
            {
                return MouseUpdate();
            }

            return OtherUpdate();
        }

        public bool MouseUpdate()
        {
            bool fired = false;
            // Undoes the previous frame's highlight by turning DarkGray back to White and DarkRed
            // back to Gray, so the color again tells enabled from disabled before the checks
            // below.
            if (fHighlightSprite.Visible == true)
            {
                if (fOptions[fSelection].Color == Color.DarkGray)
                {
                    fOptions[fSelection].Color = Color.White;
                }
                else if (fOptions[fSelection].Color == Color.DarkRed)
                {
                    fOptions[fSelection].Color = Color.Gray;
                }
                fHighlightSprite.Color = Color.White;
                fHighlightSprite.Visible = false;
            }
            // Entries with several values only step with the arrows and never fire under the
            // mouse; a single-value entry acts as a button.
            if (fOptions.Count > 1)
            {
                // Reset each frame so an arrow is gold only while the mouse hovers over it.
                fLeftSprite.Color = Color.White;
                fRightSprite.Color = Color.White;

                if (fLeftSprite.Intersect(Engine.InputManager.MouseSprite.Position) == true)
                {
                    fLeftSprite.Color = Color.Gold;
                    // Repeating lets a held button keep stepping, and stepping stops at either end
                    // rather than wrapping.
                    if (Engine.InputManager[InputManager.Inputs.Mouse_Left].Repeating == true)
                    {
                        if (fSelection > 0)
                        {
                            fSelection--;
                            fMoveAudio.Play(0.5f, 0.0f, 0.0f);
                        }
                    }
                }

                if (fRightSprite.Intersect(Engine.InputManager.MouseSprite.Position) == true)
                {
                    fRightSprite.Color = Color.Gold;
                    if (Engine.InputManager[InputManager.Inputs.Mouse_Left].Repeating == true)
                    {
                        if (fSelection < fOptions.Count - 1)
                        {
                            fSelection++;
                            fMoveAudio.Play(0.5f, 0.0f, 0.0f);
                        }
                    }
                }
            }
            else if (fOptions[fSelection].Intersect(Engine.InputManager.MouseSprite.Position) == true)
            {
                // Hovering over an enabled value highlights it in white, and a click fires; a
                // disabled value gets a red highlight and cannot fire.
                if (fOptions[fSelection].Color == Color.White)
                {
                    fOptions[fSelection].Color = Color.DarkGray;
                    fHighlightSprite.Color = Color.White;
                    fHighlightSprite.Visible = true;

                    if (Engine.InputManager[InputManager.Inputs.Mouse_Left].Clicked == true)
                    {
                        fired = true;
                        fSelectAudio.Play(0.5f, 0.0f, 0.0f);
                    }
                }
                else if (fOptions[fSelection].Color == Color.Gray)
                {
                    fOptions[fSelection].Color = Color.DarkRed;
                    fHighlightSprite.Color = Color.Red;
                    fHighlightSprite.Visible = true;
                }
            }

            return fired;
        }

        public bool OtherUpdate()
        {
            bool fired = false;
            // Same highlight reset as the mouse path.
            if (fHighlightSprite.Visible == true)
            {
                if (fOptions[fSelection].Color == Color.DarkGray)
                {
                    fOptions[fSelection].Color = Color.White;
                }
                else if (fOptions[fSelection].Color == Color.DarkRed)
                {
                    fOptions[fSelection].Color = Color.Gray;
                }
                fHighlightSprite.Color = Color.White;
                fHighlightSprite.Visible = false;
            }
            // Only the entry that the menu focuses reads left, right and accept input.
            if (fSelected == true)
            {
                if (Engine.InputManager[InputManager.Inputs.Key_Left].Repeating == true ||
                        Engine.InputManager[InputManager.Inputs.Pad_D_Left].Repeating == true ||
                        (Engine.InputManager[InputManager.Inputs.Pad_LeftThumbstick_X].Value < 0 &&
                         Engine.InputManager[InputManager.Inputs.Pad_LeftThumbstick_X].Repeating == true))
                {
                    // Clamped at the first value, where the left arrow is also not drawn.
                    if (fSelection > 0)
                    {
                        fSelection--;
                        fMoveAudio.Play(0.5f, 0.0f, 0.0f);
                    }
                }

                if (Engine.InputManager[InputManager.Inputs.Key_Right].Repeating == true ||
                        Engine.InputManager[InputManager.Inputs.Pad_D_Right].Repeating == true ||
                        (Engine.InputManager[InputManager.Inputs.Pad_LeftThumbstick_X].Value > 0 &&
                         Engine.InputManager[InputManager.Inputs.Pad_LeftThumbstick_X].Repeating == true))
                {
                    if (fSelection < fOptions.Count - 1)
                    {
                        fSelection++;
                        fMoveAudio.Play(0.5f, 0.0f, 0.0f);
                    }
                }

                // The highlight is reapplied every frame while focused because the reset above
                // cleared it; Enter or Pad_A fire only on an enabled value.
                if (fOptions[fSelection].Color == Color.White)
                {
                    fOptions[fSelection].Color = Color.DarkGray;
                    fHighlightSprite.Color = Color.White;
                    fHighlightSprite.Visible = true;

                    if (Engine.InputManager[InputManager.Inputs.Key_Enter].Clicked == true ||
                            Engine.InputManager[InputManager.Inputs.Pad_A].Clicked)
                    {
                        fired = true;
                        fSelectAudio.Play(0.5f, 0.0f, 0.0f);
                    }
                }
                else if (fOptions[fSelection].Color == Color.Gray)
                {
                    // Disabled values get a red highlight and never set fired.
                    fOptions[fSelection].Color = Color.DarkRed;
                    fHighlightSprite.Color = Color.Red;
                    fHighlightSprite.Visible = true;
                }
            }

            return fired;
        }

        public void Draw(GameTime aGameTime)
        {
            // Arrows appear only when there is a value to step to in that direction, so the left
            // arrow is hidden on the first value and the right arrow on the last.
            if (fSelection > 0)
            {
                fLeftSprite.Draw(aGameTime);
            }

            // Only the current value is drawn, even though every value shares its position; this
            // throws if no value was added.
            fOptions[fSelection].Draw(aGameTime);
            fHighlightSprite.Draw(aGameTime);
            
            if (fSelection < fOptions.Count - 1)
            {
                fRightSprite.Draw(aGameTime);
            }
        }

        public Vector2 Position
        {
            get { return fPosition; }
            set
            {
                fPosition = value;

                // The highlight scale is left as it is and only positions move. The arrows use the
                // current extents, so they stay outside the widest value added so far.
                fHighlightSprite.Position = new Vector2(fPosition.X + 2, fPosition.Y);

                fLeftSprite.Position = new Vector2(fPosition.X - 0.5f * fExtents.X - 20, fPosition.Y);

                fRightSprite.Position = new Vector2(fPosition.X + 0.5f * fExtents.X + 20, fPosition.Y);

                for (int i = 0; i < fOptions.Count; ++i)
                {
                    // Every value label goes to the same center, since only one of them is drawn
                    // at a time.
                    fOptions[i].Position = fPosition;
                }
            }
        }

        /// <summary>
        /// Exposes the live list; replacing it does not update fExtents or the arrow positions.
        /// </summary>
        public List<FontSprite> Options
        {
            get { return fOptions; }
            set { fOptions = value; }
        }

        public int Selection
        {
            get { return fSelection; }
            // Not range-checked; a value outside the list makes Draw and both update paths throw.
            set { fSelection = value; }
        }

        public bool Selected
        {
            get { return fSelected; }
            set { fSelected = value; }
        }

        public Vector2 Extents
        {
            get { return fExtents; }
            set { fExtents = value; }
        }
    }
}
