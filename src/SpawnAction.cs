/// <summary>
/// Input actions of the spawn system (SpawnInput): spawn the student's vehicle at the spawn points 1 to 8, in front
/// of or behind its current position; the values are the Rewired action ids.
/// </summary>
public enum SpawnAction
{
    SpawnAt1 = RewiredActions.Debug_SpawnStudentOn1,
    SpawnAt2 = RewiredActions.Debug_SpawnStudentOn2,
    SpawnAt3 = RewiredActions.Debug_SpawnStudentOn3,
    SpawnAt4 = RewiredActions.Debug_SpawnStudentOn4,
    SpawnAt5 = RewiredActions.Debug_SpawnStudentOn5,
    SpawnAt6 = RewiredActions.Debug_SpawnStudentOn6,
    SpawnAt7 = RewiredActions.Debug_SpawnStudentOn7,
    SpawnAt8 = RewiredActions.Debug_SpawnStudentOn8,
    spawnAt404 = RewiredActions.Debug_SpawnInFrontStudent,
    spawnAt405 = RewiredActions.Debug_SpawnBehindStudent
}
