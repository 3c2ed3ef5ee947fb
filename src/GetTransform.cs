using UnityEngine;

/// <summary>
/// Gives a transform (the parent a user vehicle piece goes under: the physics or the graphic vehicle).
/// </summary>
public delegate Transform GetTransform();
