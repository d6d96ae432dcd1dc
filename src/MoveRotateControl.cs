/// <summary>
/// The turning board of game add type 1: a CreateMesh that RoundedMoveLevel (on the same object)
/// turns after each shot that lands on it.
/// </summary>
public class MoveRotateControl : CreateMesh
{
}
