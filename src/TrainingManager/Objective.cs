namespace TrainingManager
{
	/// <summary> Objective of the running exercise, declared from one of its goals </summary>
	public class Objective
	{
		public Objective(TMGoal goal)
		{
			Goal = goal;
		}

		/// <summary> Goal the objective was declared from </summary>
		public TMGoal Goal { get; private set; }
	}
}
