namespace RouteCreator
{
    using System.Collections.Generic;

    /// <summary>
    /// The lane routes of an exercise (user vehicle and traffic routes), serialized with the exercise
    /// </summary>
    [System.Serializable]
    public class Routes : List<Route>
    {
    }
}
