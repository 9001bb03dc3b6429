/*
 * Enemy projectile drawn with the B17 bullet texture, tinted dark red at unit scale.
 */
using Microsoft.Xna.Framework;

namespace Heavy_Payload
{
    public class EnemyBullet : Projectile
    {
        public EnemyBullet()
            : base("Sprites/B17-Bullet")
        {
            Sprite.Color = Color.DarkRed;
            Sprite.Scale = new Vector2(1.0f, 1.0f);
        }
    }
}
