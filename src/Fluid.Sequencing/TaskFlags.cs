using System;

namespace Fluid.Sequencing
{
	/// <summary>
	/// This is an enum of the flags that can be associated to a task.
	/// </summary>
	[Flags]
	public enum TaskFlags
	{
		/// <summary>
		/// Because this is a Flags enum, test Background with a bitwise check rather than equality,
		/// so added flags do not break the test.
		/// </summary>
		None = 0,
		Background = 1
	}

}
