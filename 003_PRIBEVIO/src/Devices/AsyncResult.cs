/*
 * Runs a delegate on the thread pool and exposes it through the IAsyncResult pattern. BeginInvoke
 * queues the work, and the worker stores either the return value or the thrown exception.
 * Completed then marks the object done, signals any wait handle and invokes the callback.
 * EndInvoke blocks until completion, then rethrows the stored exception or returns the result.
 */
using System;
using System.Threading;

namespace Devices {
	internal class AsyncResult<T> : System.IAsyncResult {
		private volatile bool completed;
		private System.Threading.ManualResetEvent manual;
		private System.AsyncCallback callback;
		private object state;
		private System.Exception exception;
		private T result;

		private AsyncResult(System.AsyncCallback callback, object state)
		{
			this.SetCallback(callback);
			this.AsyncState = state;
		}

		/// <summary>
		/// The flag is set and the event signaled under the same lock that AsyncWaitHandle takes,
		/// so a handle created later starts signaled. A second call returns early, and the callback
		/// runs outside the lock.
		/// </summary>
		private void Completed()
		{
			lock (this)
			{
				if (this.completed)
				{
					return;
				}
				this.completed = true;
				if (this.manual != null)
				{
					this.manual.Set();
				}
			}

			var asyncCallback = this.GetCallback();
			if (asyncCallback == null)
			{
				return;
			}
			asyncCallback(this);
		}

		internal static System.IAsyncResult BeginInvoke(AsyncResult<T>.ResultFunc operation, System.AsyncCallback callback, object state)
		{
			var taskOverasyncResult = new AsyncResult<T>(callback, state);
			ThreadPool.QueueUserWorkItem(delegate (object obj)
			{
				try
				{
					taskOverasyncResult.Result = operation();
				}
				catch (Exception exception)
				{
					taskOverasyncResult.Exception = exception;
				}
				taskOverasyncResult.Completed();
			}, taskOverasyncResult);
			return taskOverasyncResult;
		}

		internal T EndInvoke()
		{
			while (true)
			{
				if (IsCompleted)
				{
					if (this.Exception != null)
					{
						throw this.Exception;
					}
					return this.Result;
				}
				// The handle is created with the current completion state, so it returns at once
				// if the work finished before the handle existed; the loop then re-checks
				// IsCompleted.
				AsyncWaitHandle.WaitOne();
			}
		}

		public System.AsyncCallback GetCallback()
		{
			return this.callback;
		}

		private void SetCallback(System.AsyncCallback value)
		{
			this.callback = value;
		}

		public object AsyncState
		{
			get
			{
				return this.state;
			}
			private set
			{
				this.state = value;
			}
		}

		public System.Threading.WaitHandle AsyncWaitHandle
		{
			get
			{
				lock (this)
				{
					if (manual == null)
					{
						manual = new System.Threading.ManualResetEvent(this.completed);
					}
				}
				return this.manual;
			}
		}

		public bool CompletedSynchronously
		{
			get
			{
				return false;
			}
		}

		public bool IsCompleted
		{
			get
			{
				return this.completed;
			}
		}

		private System.Exception Exception
		{
			get
			{
				return this.exception;
			}
			set
			{
				this.exception = value;
			}
		}

		private T Result
		{
			get
			{
				return this.result;
			}
			set
			{
				this.result = value;
			}
		}

		internal delegate T ResultFunc();
	}
}
