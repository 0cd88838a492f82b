using System;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using UnityEngine;

namespace GA
{
	/// <summary>
	/// A server event whose key is set in the inspector.
	/// </summary>
	public class GAGSLogEventRequest : MonoBehaviour
	{
		public string eventKey;

		public void Send(Action<LogEventResponse> callback)
		{
			new LogEventRequest()
				.SetEventKey(eventKey)
				.SetDurable(true)
				.Send(callback);
		}
	}
}
