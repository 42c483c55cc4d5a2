namespace ZenleVik.Shared.Application
{
	using System;
	using System.IO;
	using System.Net;
	using System.Text;
	using System.Threading;

	/// <summary>
	/// Issues one request and passes at most the first 1024 bytes of the reply, decoded as ASCII,
	/// to requestComplete.
	/// </summary>
	public class WebRequestor
	{
		#region Fields

		private const int BUFFER_SIZE = 1024;

		/// <summary>
		/// Each request has its own event. StartWebRequest waits on it until a callback sets it.
		/// </summary>
		private ManualResetEvent allDone = new ManualResetEvent(false);

		private string url;

		private Action<string> requestComplete;

		private Action requestTimedOut;

		private Action<string> requestFailed;

		private int timeOut;

		private bool timedOut;
		#endregion

		/// <summary>
		/// The URL is required. The default timeout of 120000 ms is two minutes, and all callbacks
		/// are optional.
		/// </summary>
		public WebRequestor(string url, Action<string> requestComplete, int timeOut = 120000, Action requestTimedOut = null, Action<string> requestFailed = null)
		{
			if (string.IsNullOrWhiteSpace(url))
			{
				throw new ArgumentNullException("url");
			}

			this.url = url;
			this.requestComplete = requestComplete;
			this.requestTimedOut = requestTimedOut;
			this.requestFailed = requestFailed;
			this.timeOut = timeOut;
		}

		public void StartWebRequest()
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			RequestState requestState = new RequestState();
			requestState.Request = request;

			// Begin the Asynchronous request for response
			IAsyncResult asyncResult = request.BeginGetResponse(RespCallback, requestState);

			// this line implements the timeout, if there is a timeout, the callback fires and the request becomes aborted
			ThreadPool.RegisterWaitForSingleObject(asyncResult.AsyncWaitHandle, TimeoutCallback, request, this.timeOut, true);

			// The response came in the allowed time. The work processing will happen in the callback function.
			allDone.WaitOne();

			// Release the HttpWebResponse resource.
			if (requestState.Response != null)
			{
				// The response is closed only after the waiting thread has been released.
				requestState.Response.Close();
			}
		}

		#region Classes
		public class RequestState
		{
			// This class stores the State of the request.
			const int BUFFER_SIZE = 1024;

			public RequestState()
			{
				BufferRead = new byte[BUFFER_SIZE];
				RequestData = new StringBuilder();
				Request = null;
				StreamResponse = null;
			}

			public StringBuilder RequestData { get; set; }

			public byte[] BufferRead { get; set; }

			public HttpWebRequest Request { get; set; }

			public HttpWebResponse Response { get; set; }

			public Stream StreamResponse { get; set; }
		}
		#endregion

		#region Private Methods

		private void CloseStream(Stream responseStream)
		{
			responseStream.Close();
			allDone.Set();
		}

		private void RespCallback(IAsyncResult asynchronousResult)
		{
			try
			{
				// State of request is asynchronous
				RequestState myRequestState = (RequestState)asynchronousResult.AsyncState;
				HttpWebRequest myHttpWebRequest = myRequestState.Request;
				myRequestState.Response = (HttpWebResponse)myHttpWebRequest.EndGetResponse(asynchronousResult);

				if (myRequestState.Response.StatusCode != HttpStatusCode.OK)
				{
					allDone.Set();
					if (this.requestFailed != null)
					{
						this.requestFailed(myRequestState.Response.StatusDescription);
					}
					return;
				}

				// Read the response into a stream
				Stream responseStream = myRequestState.Response.GetResponseStream();
				myRequestState.StreamResponse = responseStream;
				byte[] read = new byte[BUFFER_SIZE];
				// Only one Read call is made, so only a short reply such as a version string is
				// read in full.
				int bytesRead = responseStream.Read(read, 0, BUFFER_SIZE);

				string response = Encoding.ASCII.GetString(read, 0, bytesRead);

				// The stream is closed and the waiting thread released before the completion
				// callback runs.
				CloseStream(responseStream);
				if (this.requestComplete != null)
				{
					this.requestComplete(response);
				}
			}
			catch (Exception e)
			{
				// Need to signal that an unexpected result happened, otherwise we end up hanging on the request.		
				// The event is set before reporting the failure so that StartWebRequest stops
				// waiting. A request aborted by the timeout has already been reported as timed out.
				allDone.Set();
				if (this.requestFailed != null && !this.timedOut)
				{
					this.requestFailed(e.Message);
				}
			}
		}

		// Abort the request if the timer fires.
		private void TimeoutCallback(object state, bool timedOut)
		{
			// timedOut is false when the response arrived in time. Abort makes EndGetResponse
			// throw in RespCallback, which then reports no failure, as the timeout is reported here.
			if (timedOut)
			{
				this.timedOut = true;
				HttpWebRequest request = state as HttpWebRequest;

				if (request != null)
				{
					request.Abort();
				}

				if (this.requestTimedOut != null)
				{
					this.requestTimedOut();
				}
			}
		}

		#endregion
	}
}
