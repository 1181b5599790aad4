/*
 * Answers one test's HTTP calls on a loopback port. The constructor finds a free port, starts an
 * HttpListener under /api/ and starts a background loop. The loop records each request into
 * Requests and answers with the replies that Reply queued, first in, first out. Dispose closes the
 * listener, and that ends the loop.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Tests
{
	/// <summary>
	/// A small HTTP server on 127.0.0.1 (a free port) for one test: records each request and answers with
	/// the next queued reply (200 with no body when none is queued).
	/// </summary>
	sealed class LoopbackServer : IDisposable
	{
		public LoopbackServer()
		{
			// Binding port 0 makes the system choose an unused port, which is read back and
			// released so HttpListener can claim it.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint) probe.LocalEndpoint).Port;
			probe.Stop();

			BaseUri = new Uri($"http://127.0.0.1:{port}/api/");
			m_listener.Prefixes.Add(BaseUri.AbsoluteUri);
			m_listener.Start();
			Task.Run(ServeAsync);
		}

		public Uri BaseUri { get; }

		public List<ReceivedRequest> Requests { get; } = new List<ReceivedRequest>();

		public LoopbackServer Reply(int status, string body = null, params (string Name, string Value)[] headers)
		{
			m_replies.Enqueue((status, body, headers));
			return this;
		}

		public void Dispose() => m_listener.Close();

		private async Task ServeAsync()
		{
			while (m_listener.IsListening)
			{
				HttpListenerContext context;
				// Closing the listener in Dispose makes the pending GetContextAsync throw. The
				// filter turns only that case into a normal exit, so exceptions thrown while still
				// listening fault the background task instead.
				try
				{
					context = await m_listener.GetContextAsync();
				}
				catch (Exception) when (!m_listener.IsListening)
				{
					return;
				}
				using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
				{
					// The lock is needed because this loop runs on a thread-pool thread while the
					// test reads the same list.
					lock (Requests)
						Requests.Add(new ReceivedRequest(context.Request.HttpMethod, context.Request.Url.PathAndQuery, context.Request.Headers, reader.ReadToEnd()));
				}
				// With an empty queue the reply is 200 with no body and no headers, so a test only
				// needs to queue the replies it checks.
				var (status, body, headers) = m_replies.TryDequeue(out var reply) ? reply : (200, null, new (string, string)[0]);
				context.Response.StatusCode = status;
				foreach (var (name, value) in headers)
					context.Response.AppendHeader(name, value);
				var bytes = Encoding.UTF8.GetBytes(body ?? "");
				context.Response.ContentType = "application/json";
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		readonly HttpListener m_listener = new HttpListener();
		readonly ConcurrentQueue<(int, string, (string, string)[])> m_replies = new ConcurrentQueue<(int, string, (string, string)[])>();
	}

	sealed record ReceivedRequest(string Method, string PathAndQuery, NameValueCollection Headers, string Body);
}
