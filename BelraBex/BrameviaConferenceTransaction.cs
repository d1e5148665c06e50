/*
 * Declares a class that holds no state and has only a parameterless constructor.
 */
namespace BelraBex
{
	public class BrameviaConferenceTransaction
	{
		public BrameviaConferenceTransaction()
		{
		}
	}
}
