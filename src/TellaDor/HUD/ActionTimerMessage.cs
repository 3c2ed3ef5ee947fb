/*
 * HUD message that also carries a completion time for an action timer.
 */
namespace TellaDor.HUD
{
	public class ActionTimerMessage : BasicMessageData 
	{
		public float completionTime;

		//constructor
		public ActionTimerMessage (float completionTime) 
		{
			this.completionTime		= completionTime;
		}
	}
}
