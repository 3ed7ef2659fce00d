namespace Fluid.Sequencing
{
	/// <summary>
	/// This is a delegate for events raised about a sequencer task.
	/// </summary>
	public delegate void TaskEventHandler(object sender, SequencerTaskEventArgs args);
}
