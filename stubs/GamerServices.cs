// Stand-in for Microsoft.Xna.Framework.GamerServices, which only the console had: the gamer
// services component, the Guide (trial mode and the marketplace) and the signed-in profile.
// Only the members the game calls are here.
using System;
using Stubs;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// The game adds this first; here it only brings in the stand-in gamepad.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game aGame) : base(aGame)
        {
        }

        public override void Initialize()
        {
            VirtualGamePad.Attach();
            base.Initialize();
        }

        public override void Update(GameTime aGameTime)
        {
            VirtualGamePad.Update();
            base.Update(aGameTime);
        }
    }

    /// <summary>
    /// The marketplace stand-in: no store can be reached, so nothing is ever bought and the game
    /// stays in trial mode. Only a test's own call sets IsTrialMode.
    /// </summary>
    public static class Guide
    {
        public static bool IsTrialMode { get; set; } = true;

        public static bool IsVisible
        {
            get { return false; }
        }

        public static void ShowMarketplace(PlayerIndex aPlayerIndex)
        {
            Console.WriteLine("Marketplace for " + aPlayerIndex + ": the store cannot be reached here; nothing was bought, the game stays in trial mode.");
        }
    }

    /// <summary>
    /// The sign-in stand-in: one local profile, signed in to Live and allowed to buy content,
    /// whichever pad asks.
    /// </summary>
    public class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }

    public class SignedInGamerCollection
    {
        private readonly SignedInGamer fLocalProfile = new SignedInGamer();

        public SignedInGamer this[PlayerIndex aPlayerIndex]
        {
            get { return fLocalProfile; }
        }
    }

    public class SignedInGamer : Gamer
    {
        public bool IsSignedInToLive
        {
            get { return true; }
        }

        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent
        {
            get { return true; }
        }
    }
}
