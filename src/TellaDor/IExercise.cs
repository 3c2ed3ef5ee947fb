/*
 * Exercise identity and texts, plus the name of its FSM game object.
 */
namespace TellaDor
{
    public interface IExercise
    {
        string Id { get; set; }

        string Title { get; set; }

        string Description { get; set; }

        string ExerciseGameObjectFsmName { get; }

    }
}
