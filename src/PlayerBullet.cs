/*
 * Defines the player's bullet as a projectile that uses a fixed bullet texture and draws with a
 * shadow.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Heavy_Payload
{
    public class PlayerBullet : Projectile
    {
        public PlayerBullet()
            : base("Sprites/B17-Bullet")
        {
            // White leaves the texture's own colours untinted.
            Sprite.Color = Color.White;
            Sprite.Scale = new Vector2(1.0f, 1.0f);
            Sprite.Shadow = true;
        }
    }
}
