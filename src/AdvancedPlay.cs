/*
 * Sets up an advanced-mode mission on a map of 9 columns by 16 rows of tiles. The bounds are 9 by
 * 16 units of 1920 by 1080, and the bounding point sits at the middle of column indexes 0–8 and
 * row indexes 0–15, which is (4, 7.5). Start then fills in the mission's stored high score and
 * puts the camera and the player's plane together at the mission's starting spot.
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
    // class definition
    public class AdvancedPlay : Play
    {
        // constructors
        public AdvancedPlay(
            int aMission,
            int aDifficulty) : base(aMission, aDifficulty)
        {
        }

        // methods
        public override void Initialize()
        {
            // set fPlayer
            fPlayer = new AdvancedPlayer();

            // set fTiles
            for (int aY = 0; aY < 16; aY++)
                for (int aX = 0; aX < 9; aX++)
                    fTiles.Add(new Tile(aX, aY));


            // set fBoundingPoint
            fBoundingPoint = new Vector2(4.0f * 1920.0f, 7.5f * 1080.0f);

            // set fBoundingSize
            fBoundingSize = new Vector2(9.0f * 1920.0f, 16.0f * 1080.0f);
        }

        /// <summary>
        /// Runs the base start first. Camera X is then snapped to a whole column mirrored from
        /// fTargetX: a target at 5000 falls in column 2 (5000 / 1920 truncated), so X is (8 - 2) *
        /// 1920 = 11520.
        /// </summary>
        public override void Start()
        {
            // update game
            base.Start();


            // set fHighScore
            HighScore = Engine.Settings.AdvancedHighScores[fMission];

            // set fHighScoreSprite
            fHighScoreSprite.Text = HighScore.ToString();
            fHighScoreSprite.Center();


            // set camera
            Engine.Camera.Position = new Vector2(
                (8.0f - (int)(fTargetX / 1920.0f)) * 1920.0f,
                (fMission < 9 ? 15.0f : 0.0f) * 1080.0f);

            // Missions 0 to 8 start on row 15 facing upright; missions 9 and up start on row 0
            // turned by pi.
            Engine.Camera.Rotation = fMission < 9 ? 0.0f : MathHelper.Pi;


            // set plane
            fPlayer.Plane.Position = Engine.Camera.Position;
            // The plane copies the camera's position and rotation, so it starts centred in view
            // and facing the same way.
            fPlayer.Plane.Rotation = Engine.Camera.Rotation;
        }
    }
}
