using System;
using System.Threading;
using System.Threading.Tasks;
using Fluid.Common;
using Fluid.Timing;

namespace Fluid.Sequencing
{
	/// <summary>
	/// This is a class derived from the base class SequencerTask that waits for a given duration.
	/// </summary>
	public class WaitSequencerTask : SequencerTask
	{
		private ManualResetEvent _waitFinishedEvent;
		
		/// <summary>
		/// This is a property that is used to hold the value of the Duration field.
		/// </summary>
		public Time Duration
		{ 
			get;
			set; 
		}

		/// <summary>
		/// This is a method overridden from the base class SequencerTask.
		/// First, Set the waitFinishedEvent field with a new ManualResetEvent instance. Then, invoke the Delay method and pass the Duration field as a parameter, then invoke the ContinueWith method passing a new Func instance as a parameter and return the Set method of the waitFinishedEvent field (ex: return _waitFinishedEvent?.Set()). Then, invoke the WaitOne method of the waitFinishedEvent field to wait for the event to be signaled (ex: _waitFinishedEvent.WaitOne();). Finally, dispose the waitFinishedEvent field and set it to null doing _waitFinishedEvent = null. 
		/// </summary>
		/// <param name="synchronizationContext"></param>
		public override void Execute(SynchronizationContext synchronizationContext)
		{
			// A new event is made on every call, so one instance should not be executed from two
			// threads at once, since they would share this field.
			_waitFinishedEvent = new ManualResetEvent(false);
			// Releasing this handle, as SkipMatching and SkipTo do, ends the wait early.
			Handle = new Handle(() => _waitFinishedEvent?.Set(), "Wait");
			// The null-conditional Set covers a delay that finishes after the finally block has
			// cleared the field.
			Task.Delay(Duration).ContinueWith(task => _waitFinishedEvent?.Set());
			try
			{
				// This blocks the calling thread until Duration passes or Handle is released; it does
				// not use the synchronization context.
				_waitFinishedEvent.WaitOne();
			}
			finally
			{
				// Dispose sits in finally so the event handle is freed even if the wait throws.
				_waitFinishedEvent.Dispose();
				_waitFinishedEvent = null;
			}
		}
	}
}
