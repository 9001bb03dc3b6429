/*
 * Builds the main menu with five items and a Y-button purchase prompt near the bottom of the
 * screen. The constructor lays everything out and hides the prompt. Update shows the prompt only
 * in trial mode when the active player is signed in to Live and may buy content, opens the
 * marketplace on a Y press, and then returns the base menu's selection.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

/*
This class represents the game's main menu, with access to all game modes,
options, help and exit. In trial mode a signed-in player who may buy content is offered the marketplace.
*/

namespace Heavy_Payload
{
    public class MainMenu : Menu
    {
        public enum Selections
        {
            /// <summary>
            /// These values follow the order in which the constructor adds the items, from ARCADE
            /// first to EXIT last.
            /// </summary>
            None = -1, Arcade = 0, Advanced = 1, Options = 2, Help = 3, Exit = 4
        }
        //important images. 
        protected TextureSprite fButtonY;
        protected FontSprite fPurchase;

        
        //What the default main menu appears as
        public MainMenu() : base(new Vector2(Engine.Resolution.X * 0.5f, Engine.Resolution.Y * 0.25f),
        "Backgrounds/Main-2a", null, "Heavy Payload", new Vector2(0, 0))
        {
           AddItem("ARCADE MODE", new Vector2(0, 80));
           AddItem("ADVANCED MODE", new Vector2(0, 0));
           AddItem("OPTIONS", new Vector2(0, 0));
           AddItem("HELP", new Vector2(0, 0));
           AddItem("EXIT", new Vector2(0, 0));

            fButtonY = new TextureSprite("Sprites/Button-Y");
            fButtonY.Type = Sprite.Types.HUD;
            fButtonY.Position = new Vector2(Heavy_Payload.Engine.Resolution.X * 0.5f - 100, Heavy_Payload.Engine.Resolution.Y * 0.925f);
            fButtonY.Depth = 0.0f;
            fButtonY.Visible = false;
            Vector2 size = fButtonY.Extents();
            fButtonY.Center();
            fPurchase = new FontSprite16("Purchase");
            fPurchase.Type = Sprite.Types.HUD;
            // The text's left edge sits one button width to the right of the button's x, so with a
            // 64-pixel button the text starts at the center minus 36.
            fPurchase.Position = new Vector2(Heavy_Payload.Engine.Resolution.X * 0.5f + (size.X - 100), Heavy_Payload.Engine.Resolution.Y * 0.925f);
            fPurchase.Depth = 0.0f;
            fPurchase.Visible = false;
            size = fPurchase.Extents();
            // An origin at half the text height centers it vertically on the same 92.5% line as
            // the button, while keeping it left-aligned.
            fPurchase.Origin = new Vector2(0, size.Y * 0.5f);
            
        }

        #region overrides


        //shows the purchase prompt in trial mode and returns the menu selection. 
        public override int Update(GameTime aGameTime)
        {
            // The && short-circuit reads the Live and privilege properties only after the null
            // check passes, so an empty player slot cannot cause a NullReferenceException.
            if (Engine.TrialMode
                && Gamer.SignedInGamers[Engine.InputManager.PlayerIndex] != null
                && Gamer.SignedInGamers[Engine.InputManager.PlayerIndex].IsSignedInToLive
                && Gamer.SignedInGamers[Engine.InputManager.PlayerIndex].Privileges.AllowPurchaseContent)
            {
                fButtonY.Visible = true;
                fPurchase.Visible = true;
                if (Engine.InputManager[InputManager.Inputs.Pad_Y].Clicked)
                {
                    Guide.ShowMarketplace(Engine.InputManager.PlayerIndex);
                }
            }

            // The base menu runs after the prompt logic, so navigation and the returned selection
            // work the same way in trial and full mode.
            return base.Update(aGameTime);
        }

        public override void Draw(GameTime aGameTime)
        {
            fButtonY.Draw(aGameTime);
            fPurchase.Draw(aGameTime);
            base.Draw(aGameTime);
        }     
        #endregion

    }
}
