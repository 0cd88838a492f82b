using System.Collections.Generic;
using GaCore.JsonData;
using GameSparks.Api.Requests;
using UnityEngine;

namespace GA
{
	public enum traceType
	{
		kError,
		kInformation
	}

	/// <summary>
	/// kLog keeps the entries until SendLog sends them to the server; kConsole prints them.
	/// </summary>
	public enum traceMode
	{
		kLog,
		kConsole
	}

	public class Trace
	{
		public const string EVENT_CLIENT_LOG = "client_log";

		private static Trace instance;

		private traceMode mode = traceMode.kConsole;
		private List<LogData> entries = new List<LogData>();

		public static Trace Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new Trace();
				}
				return instance;
			}
		}

		public void SetTraceMode(traceMode mode)
		{
			this.mode = mode;
		}

		public void Log(traceType type, string category, string text)
		{
			LogData entry = new LogData();
			entry.Level = type.ToString();
			entry.Text = category + ": " + text;

			if (mode == traceMode.kConsole)
			{
				Debug.Log("[" + entry.Level + "] " + entry.Text);
				return;
			}
			entries.Add(entry);
		}

		/// <summary>
		/// The kept entries go to the server as JSON and are cleared.
		/// </summary>
		public void SendLog()
		{
			if (entries.Count == 0)
			{
				return;
			}
			new LogEventRequest()
				.SetEventKey(EVENT_CLIENT_LOG)
				.SetEventAttribute("log", LitJson.JsonMapper.ToJson(entries))
				.Send((response) => { });
			entries = new List<LogData>();
		}

		public void ShutDown()
		{
			SendLog();
		}
	}
}
