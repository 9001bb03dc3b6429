using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Heavy_Payload
{
	public class Input
	{
		protected bool fUp;
		protected bool fDown;
		protected bool fRepeating;
		protected bool fClicked;
		protected float fValue;

		protected int fTimer;
		protected int fRamping;


		public Input ()
		{
			Up = true;
			Down = false;
			Repeating = false;
			Clicked = false;
			Value = 0.0f;

			fTimer = 0;
			fRamping = 0;
		}

		public void Update (GameTime aGameTime, float aValue)
		{
			// Clicked uses the previous Down, so it is true only when the value jumps from beyond
			// ±0.25 straight to exactly 0.
			Value = aValue;

			// if fully up
			Up = (Value > -0.25f) && (Value < 0.25f);

			// if clicked
			Clicked = Down && (Value == 0.0f);

			// if fully down
			Down = (Value <= -0.25f) || (Value >= 0.25f);

			// if fully down
			if ((Value <= -0.5f) || (Value >= 0.5f))
			{
				// repeat of timer expires and return to full amount for next repeat
				Repeating = (fTimer == fRamping);
				// Counting calls, not time: held beyond ±0.5, repeats fire on the first call, 31
				// calls later, then every 6 calls.
				fTimer++;

				// if repeating
				if (Repeating)
				{
					// restart timer
					fTimer = 0;

					// ramp down timer if we're just starting to repeat
					if (fRamping == 0)
					{
						fRamping = 30;
					}
					else
					{
						fRamping = 5;
					}
				}		
			}
			else
			{
				// Below 0.5 the long first delay starts over.
				Repeating = false;
				fTimer = 0;
				fRamping = 0;
			}
		}

		public bool Up
		{
			get { return (fUp); }
			set { fUp = value; }
		}

		public bool Down
		{
			get { return (fDown); }
			set { fDown = value; }
		}

		public bool Repeating
		{
			get { return (fRepeating); }
			set { fRepeating = value; }
		}

		public bool Clicked
		{
			get { return (fClicked); }
			set { fClicked = value; }
		}

		public float Value
		{
			get { return (fValue); }
			set { fValue = value; }
		}
	}
}
