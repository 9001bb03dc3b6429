/*
 * Menu for choosing one of four difficulty levels on a single cycling item. The item starts at the
 * difficulty stored in settings for the given game mode, arcade or otherwise, and the Next and
 * Back entries act as the accept and back actions.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Heavy_Payload
{
	public class SelectDifficulty : Menu
	{
		public enum Selections { None = -1, Campaign, Next, Back }

		public SelectDifficulty(Game.Modes aMode) 
			: base(new Vector2(0.5f * Engine.Resolution.X, 0.25f * Engine.Resolution.Y), "Backgrounds/Main-2a", null, "Select Difficulty", new Vector2(0.0f, 0.0f))
		{
			// One item with four options; the later AddItem calls add choices to it rather than
			// new rows.
			int item = this.AddItem("1942: EASY", new Vector2(0.0f, 80.0f));
			this.AddItem(item, "1943: NORMAL");
			this.AddItem(item, "1944: HARD");
			this.AddItem(item, "1945: EXTREME");
			if (aMode == Game.Modes.Arcade)
			{
				this.fOptions[item].Selection = Engine.Settings.ArcadeDifficulty;
			}
			else
			{
				this.fOptions[item].Selection = Engine.Settings.AdvancedDifficulty;
			}
			// Selections values give the menu indices used for accepting and backing out.
			this.fAccept = (int)Selections.Next;
			this.fBack = (int)Selections.Back;
		}
	}
}
