// Stand-in of the host program's logging and tool exceptions, which report one line on
// standard error naming the category, and of the one enum used from a UI library that no
// package registry serves.
using System;

namespace DRAVEVIO.PCM.Utility.Logging
{
	public enum Category { Error, Information }
}

namespace DRAVEVIO.PCM.Utility.Exceptions
{
	using DRAVEVIO.PCM.Utility.Logging;

	/// <summary>
	/// Creating one is the report; it need not be thrown.
	/// </summary>
	public class PCMToolException : Exception
	{
		public PCMToolException(string message) : this(message, Category.Error)
		{
		}

		public PCMToolException(string message, Category category) : base(message)
		{
			Console.Error.WriteLine(category + ": " + message.Trim().Replace("\n", " "));
		}
	}

	public class PCMToolMessage
	{
		public PCMToolMessage(string message, Category category, string source, string caption)
		{
			Console.Error.WriteLine(category + ": " + caption + ": " + message.Trim().Replace("\n", " "));
		}
	}
}

namespace Crownwood.DotNetMagic.Controls
{
	public enum Status { Default }
}
