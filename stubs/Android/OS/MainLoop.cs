// Stand-in for the Android main (UI) thread (stubs/Android): one dedicated thread running a queue of actions; not the real library.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Android.OS
{
	/// <summary>The device's main thread: actions posted (now or later) run one at a time, in order. Its
	/// SynchronizationContext sends await continuations back to it, as on the device.</summary>
	internal sealed class MainLoop
	{
		private readonly object m_lock = new object();
		private readonly List<Entry> m_queue = new List<Entry>();
		private readonly Thread m_thread;
		private readonly Stopwatch m_clock = Stopwatch.StartNew();
		private long m_sequence;
		private bool m_busy;
		private long m_lastActivity;
		private int m_operations;

		public static readonly MainLoop Instance = new MainLoop();

		private MainLoop()
		{
			Context = new MainLoopSynchronizationContext(this);
			m_thread = new Thread(Run) { IsBackground = true, Name = "main" };
			m_thread.Start();
		}

		public SynchronizationContext Context { get; }

		public bool IsCurrentThread => Thread.CurrentThread == m_thread;

		/// <summary>The last exception an action threw (on the device it would end the app).</summary>
		public System.Exception LastException { get; private set; }

		public void Post(Action action, long delayMillis = 0, object token = null)
		{
			lock (m_lock)
			{
				m_queue.Add(new Entry { Due = m_clock.ElapsedMilliseconds + Math.Max(0, delayMillis), Sequence = m_sequence++, Action = action, Token = token });
				m_lastActivity = m_clock.ElapsedMilliseconds;
				Monitor.PulseAll(m_lock);
			}
		}

		public void Remove(object token)
		{
			lock (m_lock)
				m_queue.RemoveAll(x => Equals(x.Token, token));
		}

		/// <summary>Runs the action on the main thread and waits for it; its exception is thrown here.</summary>
		public void RunAndWait(Action action)
		{
			if (IsCurrentThread)
			{
				action();
				return;
			}

			System.Exception error = null;
			using (var done = new ManualResetEventSlim())
			{
				Post(() =>
				{
					try
					{
						action();
					}
					catch (System.Exception ex)
					{
						error = ex;
					}
					finally
					{
						done.Set();
					}
				});
				done.Wait();
			}
			if (error != null)
				ExceptionDispatchInfo.Capture(error).Throw();
		}

		/// <summary>Async void methods started on the main thread and not yet finished (e.g. waiting for a web request).</summary>
		public void OperationStarted() => Interlocked.Increment(ref m_operations);

		public void OperationCompleted() => Interlocked.Decrement(ref m_operations);

		/// <summary>Waits until nothing is due or running for settleMillis in a row, and no async void method of the
		/// main thread is still running (those are waited for at most 5 seconds); false on timeout.</summary>
		public bool WaitIdle(int settleMillis, int timeoutMillis)
		{
			var start = m_clock.ElapsedMilliseconds;
			while (m_clock.ElapsedMilliseconds - start < timeoutMillis)
			{
				lock (m_lock)
				{
					var now = m_clock.ElapsedMilliseconds;
					var operationsDone = Volatile.Read(ref m_operations) <= 0 || now - start >= Math.Min(5000, timeoutMillis);
					if (!m_busy && !m_queue.Exists(x => x.Due <= now) && now - m_lastActivity >= settleMillis && operationsDone)
						return true;
				}
				Thread.Sleep(10);
			}
			return false;
		}

		private void Run()
		{
			SynchronizationContext.SetSynchronizationContext(Context);
			while (true)
			{
				Entry next;
				lock (m_lock)
				{
					while (true)
					{
						next = null;
						foreach (var entry in m_queue)
						{
							if (next == null || entry.Due < next.Due || (entry.Due == next.Due && entry.Sequence < next.Sequence))
								next = entry;
						}
						var now = m_clock.ElapsedMilliseconds;
						if (next != null && next.Due <= now)
							break;
						Monitor.Wait(m_lock, next == null ? Timeout.Infinite : (int)Math.Min(int.MaxValue, next.Due - now));
					}
					m_queue.Remove(next);
					m_busy = true;
				}

				try
				{
					next.Action();
				}
				catch (System.Exception ex)
				{
					LastException = ex;
					Console.Error.WriteLine("FATAL EXCEPTION: main: " + ex);
					Android.Runtime.AndroidEnvironment.RaiseUnhandled(ex);
				}
				finally
				{
					lock (m_lock)
					{
						m_busy = false;
						m_lastActivity = m_clock.ElapsedMilliseconds;
					}
				}
			}
		}

		private sealed class Entry
		{
			public long Due;
			public long Sequence;
			public Action Action;
			public object Token;
		}
	}

	internal sealed class MainLoopSynchronizationContext : SynchronizationContext
	{
		private readonly MainLoop m_loop;

		public MainLoopSynchronizationContext(MainLoop loop)
		{
			m_loop = loop;
		}

		public override void Post(SendOrPostCallback d, object state) => m_loop.Post(() => d(state));

		public override void Send(SendOrPostCallback d, object state) => m_loop.RunAndWait(() => d(state));

		public override SynchronizationContext CreateCopy() => this;

		public override void OperationStarted() => m_loop.OperationStarted();

		public override void OperationCompleted() => m_loop.OperationCompleted();
	}
}
