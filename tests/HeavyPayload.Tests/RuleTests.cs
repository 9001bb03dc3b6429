/*
 * xUnit tests that drive a running game through GameRun and check its rules: mission locking on
 * the select screen, when an Option reports a choice, sprite collision geometry, and when enemies
 * and the player take hits. Each test holds its GameRun in a using block so it is disposed when
 * the test ends. Game objects are built and checked inside lRun.Do, and private fields are read
 * with GameRun.Get by field name. The collision test derives its expected hits from a 30 by 40
 * texture.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Heavy_Payload.Tests
{
    public class RuleTests
    {
        [Fact]
        public void SelectMissionRefusesALockedMissionOutsideTrial()
        {
            using (GameRun lRun = new GameRun())
            {
                // The lock rules are checked outside trial, so trial mode is switched off before
                // reaching the main menu.
                Guide.IsTrialMode = false;
                lRun.ToMainMenu();
                lRun.Press(Buttons.A);
                SelectMission lSelect = GameRun.Get<SelectMission>(lRun.Game, "fSelectMission");
                List<FontSprite> lMissions = GameRun.Get<List<Option>>(lSelect, "fOptions")[0].Options;
                // The second mission is still locked in the default settings, so it is drawn gray.
                Assert.Equal(Color.Gray, lMissions[1].Color);
                lRun.Press(Buttons.DPadRight);
                lRun.Press(Buttons.A);
                // Pressing A on a locked mission does nothing, so the game stays on the mission
                // screen.
                Assert.Equal(Game.States.Mission, lRun.State);

                lRun.Press(Buttons.B);
                // The second arcade mission is unlocked straight in the settings while the mission
                // screen is closed, so the screen shows it as open when it is entered again.
                Engine.Settings.ArcadeLevels[1] = Settings.Levels.Unlocked;
                lRun.Press(Buttons.A);
                // The screen is fetched again so that the colour check sees the state after the
                // unlock.
                lSelect = GameRun.Get<SelectMission>(lRun.Game, "fSelectMission");
                Assert.Equal(Color.White, GameRun.Get<List<Option>>(lSelect, "fOptions")[0].Options[1].Color);
                lRun.Press(Buttons.DPadRight);
                lRun.Press(Buttons.A);
                Assert.Equal(Game.States.Difficulty, lRun.State);
                // Choosing the second entry stores index 1 as the arcade mission.
                Assert.Equal(1, Engine.Settings.ArcadeMission);
            }
        }

        [Fact]
        public void OptionFiresOnlyOnAnEnabledValue()
        {
            using (GameRun lRun = new GameRun())
            {
                // Option objects are built only after the title screen is up, within the given
                // bound.
                Assert.True(lRun.Until(() => lRun.State == Game.States.Start, 310));
                Option lOption = null;
                lRun.Do(() =>
                {
                    lOption = new Option("ON");
                    // The second value is added as disabled.
                    lOption.Add("OFF", false);
                    lOption.Selected = true;
                });
                // A real Return key press is sent with xdotool and held for three frames, then
                // released, so the Option can see it when Update runs.
                GameRun.Xdotool("keydown Return");
                lRun.Frames(3);
                GameRun.Xdotool("keyup Return");
                lRun.Frames(1);
                bool lEnabled = false, lDisabled = true;
                lRun.Do(() =>
                {
                    lEnabled = lOption.Update(null);
                    lOption.Selection = 1;
                    // Selection 1 is the disabled "OFF" value, so the same press returns false.
                    lDisabled = lOption.Update(null);
                });
                Assert.True(lEnabled);
                Assert.False(lDisabled);
                // Disabled values are drawn dark red.
                Assert.Equal(Color.DarkRed, lOption.Options[1].Color);
            }
        }

        [Fact]
        public void SpritesCollideAsBoxesOrAsCirclesAroundTheirCentres()
        {
            using (GameRun lRun = new GameRun())
            {
                lRun.Frames(1);
                TextureSprite lBox = null, lCircle = null;
                lRun.Do(() =>
                {
                    Texture2D lTexture = new Texture2D(Engine.GraphicsDevice, 30, 40);
                    lBox = new TextureSprite(lTexture);
                    lCircle = new TextureSprite(lTexture);
                });
                lBox.Position = new Vector2(100.0f, 100.0f);
                // After centring, the box reaches 15 to each side and 20 up and down from (100,
                // 100). The corner (115, 120) counts as inside, so the edges are inclusive, and
                // half a unit beyond them is outside.
                lBox.Center();
                Assert.True(lBox.Intersect(new Vector2(115.0f, 120.0f)));
                Assert.False(lBox.Intersect(new Vector2(115.5f, 100.0f)));
                Assert.False(lBox.Intersect(new Vector2(100.0f, 120.5f)));

                // A circle's radius is half the diagonal of its collision extents: 25 here.
                lCircle.Collision = Sprite.Collisions.Sphere;
                lCircle.Position = new Vector2(100.0f, 100.0f);
                lCircle.Center();
                // At (117, 117) the distance is about 24.04, inside the radius of 25. At (118,
                // 118) it is about 25.46, outside.
                Assert.True(lCircle.Intersect(new Vector2(117.0f, 117.0f)));
                Assert.False(lCircle.Intersect(new Vector2(118.0f, 118.0f)));
                // A point exactly 25 away counts as a hit.
                Assert.True(lCircle.Intersect(new Vector2(125.0f, 100.0f), 0.0f));
                Assert.False(lCircle.Intersect(new Vector2(126.0f, 100.0f), 0.5f));

                // Box against circle: the box's edge at 115 touches the circle's reach at 140 - 25.
                lCircle.Position = new Vector2(140.0f, 100.0f);
                Assert.True(lBox.Intersect(lCircle));
                // One unit further and the circle's reach starts at 116, past the box edge.
                lCircle.Position = new Vector2(141.0f, 100.0f);
                Assert.False(lBox.Intersect(lCircle));
                // Halving the collision scale shrinks the half-width to 7.5, so a point 8 from the
                // centre misses.
                lBox.CollisionScale = new Vector2(0.5f, 0.5f);
                Assert.False(lBox.Intersect(new Vector2(108.0f, 100.0f)));
            }
        }

        [Fact]
        public void EnemiesAndTheBomberAreHitOnlyWhileInTheFight()
        {
            using (GameRun lRun = new GameRun())
            {
                lRun.ToMainMenu();
                lRun.Do(() =>
                {
                    Enemy lEnemy = new Bf110(17);
                    Projectile lShot = new PlayerBullet();
                    Projectile lMiss = new PlayerBullet();
                    // A bullet moved far off to x 1000 cannot overlap the enemy.
                    lMiss.Sprite.Position = new Vector2(1000.0f, 0.0f);
                    Assert.False(lEnemy.Hit(lMiss));
                    Assert.True(lEnemy.Hit(lShot));
                    // Each hit from this bullet takes one health, and the second hit leaves the
                    // enemy at 0.
                    Assert.Equal(1, lEnemy.Health);
                    Assert.True(lEnemy.Hit(lShot));
                    // A dead enemy lets bullets pass.
                    Assert.False(lEnemy.Hit(lShot));
                    Assert.Equal(0, lEnemy.Health);

                    Player lPlayer = new Player();
                    Projectile lEnemyShot = new EnemyBullet();
                    lEnemyShot.Damage = 3;
                    // A 3-damage enemy bullet leaves the player at 45 health.
                    Assert.True(lPlayer.Hit(lEnemyShot));
                    Assert.Equal(45, lPlayer.Health);
                    lPlayer.AutoPilot = true;
                    // On autopilot the player ignores hits.
                    Assert.False(lPlayer.Hit(lEnemyShot));
                    lPlayer.AutoPilot = false;
                    lPlayer.Health = 0;
                    // A player at zero health also ignores hits.
                    Assert.False(lPlayer.Hit(lEnemyShot));
                });
            }
        }
    }
}
