using Microsoft.Xna.Framework;

namespace Heavy_Payload
{
    /// <summary>
    /// Anti-air shell that bursts through Hit once its fuse has burnt; Play lets the burst hurt
    /// the bomber while Timer is 1..10.
    /// </summary>
    public class Flak : ExplodingProjectile
    {
        protected const int FuseTime = 60;

        protected int fFuse;

        public Flak() : base("Sprites/Flak")
        {
            Size = 10.0f;
            fFuse = 0;
        }

        public override void Update(GameTime aGameTime)
        {
            base.Update(aGameTime);

            if (Timer == 0)
            {
                fFuse++;

                if (fFuse == FuseTime)
                {
                    Hit();
                }
            }
        }
    }
}
