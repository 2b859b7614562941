/// <summary>
/// When this box is hit, it responds only by calling the base ResetPosition.
/// </summary>
public class MovableBox : BoxBase
{
    public override void GetHit()
    {
        ResetPosition();
    }
}
