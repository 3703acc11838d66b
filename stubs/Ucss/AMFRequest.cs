// Stand-in for UCSS's AMF request: a target ("Service.method"), its parameters, a transaction id and the reply callbacks.
using System;

namespace Ucss
{
	public class AMFRequest
	{
		public string target;
		public object[] parameters;
		public string transactionId;
		/// <summary>Seconds without an answer before onTimeOut.</summary>
		public int timeOut = UCSSconfig.requestDefaultTimeOut;
		public Action<object, string> successCallback;
		public Action<string, string> onError;
		public Action<string> onTimeOut;

		public AMFRequest(string target, object[] parameters, string transactionId = "")
		{
			this.target = target;
			this.parameters = parameters ?? new object[0];
			this.transactionId = transactionId;
		}
	}
}
