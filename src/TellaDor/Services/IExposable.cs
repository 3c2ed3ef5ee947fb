namespace TellaDor.Services
{
	public interface IExposable
	{
		/// <summary>
		/// The names listed here are the ones GetVariableValue is expected to accept.
		/// </summary>
		string[] GetExposedVariablesNames ();

		/// <summary>
		/// Returns the value of a context variable 
		/// </summary>
		/// <param name="name"></param>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		T GetVariableValue<T> (string name);

	}
}
