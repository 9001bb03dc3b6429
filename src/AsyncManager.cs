using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;
using System.Threading;

namespace Heavy_Payload
{
    // class definition
    public class AsyncManager
    {
         // fields
        protected Queue<AsyncDelegate> queue;
        protected Thread thread;

        /// <summary>
        /// Pins the worker thread to hardware thread 5 on the console.
        /// </summary>
        protected static int[] ProcessorAffinity = { 5 };


        // constructors
        public AsyncManager()
        {
            // set fields
            queue = new Queue<AsyncDelegate>();
            thread = new Thread(new ThreadStart(Start));
            thread.Name = "Async Thread";
            thread.IsBackground = true;
            thread.Start();
        }


        // methods
        private void Start()
        {
            // set thread affinity
            thread.SetProcessorAffinity(ProcessorAffinity);


            // process queue
            while (true)
            {
                // process pending events
                while (queue.Count > 0)
                {
                    // dequeue event
                    AsyncDelegate asyncEventHandler;
                    lock (queue)
                        asyncEventHandler = queue.Dequeue();

                    // invoke event
                    asyncEventHandler();
                }


                // pause, if the queue is empty
                Thread.Sleep(10);
            }
        }
        public void Add(AsyncDelegate asyncEventHandler)
        {
            // add async event to the queue
            lock (queue)
                queue.Enqueue(asyncEventHandler);
        }
    }
}
