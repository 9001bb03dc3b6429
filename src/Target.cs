using Microsoft.Xna.Framework;

namespace Heavy_Payload
{
    /// <summary>
    /// The mission's ground target, one of the nine kinds of site in SelectMission. It neither
    /// moves nor shoots, takes several bombs and is worth far more than any other unit.
    /// </summary>
    public class Target : Enemy
    {
        protected static string[] fSites =
        {
            "Sprites/Construction-Site", "Sprites/Refinery", "Sprites/Barracks",
            "Sprites/Munitions-Factory", "Sprites/Power-Plant", "Sprites/Airfield",
            "Sprites/Tank-Factory", "Sprites/Test-Facility", "Sprites/Oil-Refinery"
        };

        public Target(int aDifficulty, int aKind) : base(aDifficulty, fSites[aKind], Color.White, true)
        {
            Points = (int)(5000.0f * Modifier);
            Sprite.Scale = new Vector2(0.75f * Inverse, 0.75f * Inverse);
            Speed = 0.0f;
            Radius = 0.0f;
            Guns = 0;
            Damage = 0;
            Rate = 0;
            Heat = 0;
            CoolDown = 0;
            // A bomb's blast takes one health a frame for up to ten frames.
            Health = 40;
            HealthMax = 40;
        }
    }
}
