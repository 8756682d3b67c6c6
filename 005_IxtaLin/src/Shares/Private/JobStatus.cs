/*
 * States of a network share job; Unknown is 0, the default value.
 */
namespace IxtaLin.Shares.Private
{
	internal enum JobStatus
	{
		Unknown,
		Successful,
		Error,
		Ongoing
	}
}
