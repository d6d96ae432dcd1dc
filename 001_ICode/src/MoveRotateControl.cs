using System.Collections.Generic;

/// <summary>
/// The turning board of game add type 1: a CreateMesh that RoundedMoveLevel (on the same object)
/// turns after each shot that lands on it.
/// </summary>
public class MoveRotateControl : CreateMesh
{
    public new enum RemoveType
    {
        UnlinkRemoval = 0,
    }

    public void RemoveBubbles(List<Index> indices, RemoveType type)
    {
        RemoveBubbles(indices, CreateMesh.RemoveType.UnlinkRemoval);
    }
}
