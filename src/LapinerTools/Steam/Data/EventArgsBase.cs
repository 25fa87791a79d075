/*
 * Event argument base with an error flag and message, plus a constructor that copies both from
 * another instance and ignores null.
 */
using System;

namespace LapinerTools.Steam.Data
{
	public class EventArgsBase : EventArgs
	{
		public EventArgsBase()
		{
		}

		public EventArgsBase(EventArgsBase p_copyFromArgs)
		{
			if (p_copyFromArgs != null)
			{
				IsError = p_copyFromArgs.IsError;
				ErrorMessage = p_copyFromArgs.ErrorMessage;
			}
		}
		public bool IsError { get; set; }
		public string ErrorMessage { get; set; }
	}
}
