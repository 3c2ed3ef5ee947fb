using UnityEngine;

/// <summary>
/// Gives a transform (the parent a user vehicle piece goes under: the physics or the graphic vehicle, or a part of them).
/// </summary>
public delegate Transform GetTransform();
