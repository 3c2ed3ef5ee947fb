using TellaDor.Configuration;

namespace TellaDor.Services {
	/// <summary>
	/// Service that holds all needed information relative to exercise statistics
	/// This class is local from each exercise
	/// </summary>
	public interface IStatisticService: ISceneService {
		ExerciseResults GetStatistics ();
		
		/// <summary>
		/// Statistics are looked up by a header string.
		/// </summary>
		Statist GetStaticInfo (string header);
		
		ResultsParam GetResultsOfStatistics();
	}
	
}
