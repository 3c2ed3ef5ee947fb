using System.Collections.Generic;
using TellaDor;
using TellaDor.Configuration;

namespace TrainingManager
{
	/// <summary>
	/// Datasources of the TM editor: the exercise parameters the product offers and their values, read from the
	/// template of the product's exercise in the configuration tables.
	/// </summary>
	public class DataSources
	{
		private readonly Dictionary<string, string[]> _paramValues = new Dictionary<string, string[]>();

		public DataSources(IConfiguration configuration)
		{
			ExerciseTemplate template;
			if (configuration.ProductExercises.Length > 0
				&& configuration.ExerciseTemplatesDB.TryGetValue(configuration.ProductExercises[0], out template))
			{
				foreach (Param param in template.Parameters)
				{
					_paramValues[param.key] = param.values != null && param.values.Length > 0 ? param.values : new[] { param.value };
				}
			}
		}

		/// <summary> Values offered for a parameter, or null if the product does not offer the parameter </summary>
		public string[] GetParamValues(string paramName)
		{
			string[] values;
			return _paramValues.TryGetValue(paramName, out values) ? values : null;
		}
	}
}
