/*
 * Runs queued audio callbacks one at a time on a dedicated background thread, so callers hand work
 * off through Add and return at once. The constructor starts the worker, which pins itself to the
 * listed processor, polls the shared queue, and runs each dequeued delegate in arrival order. A
 * delegate dequeued while Engine.Ready is false is discarded, not retried.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;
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
	public class AudioManager
	{
		protected Queue<AudioDelegate> queue;
		protected Thread thread;

		/// <summary>
		/// Passed to SetProcessorAffinity when the worker starts.
		/// </summary>
		protected static int[] ProcessorAffinity = new int[] { 4 };

		public AudioManager()
		{
			queue = new Queue<AudioDelegate>();
			thread = new Thread(new ThreadStart(Run));
			thread.Name = "Audio Thread";
			thread.IsBackground = true;
			thread.Start();
		}

		protected void Run()
		{
			thread.SetProcessorAffinity(AudioManager.ProcessorAffinity);
			while (true)
			{
				// Polls every 10 ms while the queue is empty. Add and the dequeue take the lock on
				// the queue, as AsyncManager does.
				while (queue.Count == 0)
				{
					Thread.Sleep(10);
				}
				AudioDelegate audioEventHandler;
				lock (queue)
					audioEventHandler = queue.Dequeue();
				// The delegate has already left the queue here, so skipping it drops it for good.
				if (Engine.Ready)
					audioEventHandler();
			}
		}

		public void Add(AudioDelegate audioEventHandler)
		{
			lock (queue)
				queue.Enqueue(audioEventHandler);
		}
	}
}
