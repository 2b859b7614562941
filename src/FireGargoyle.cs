using UnityEngine;

public class FireGargoyle : ShooterBase
{
    /// <summary>
    /// Counted in frames, not seconds: with Rate 5 it fires every 5 frames, so the fire rate
    /// follows the frame rate.
    /// </summary>
    public int Rate = 5;

    int reaload = 0;
    
    void Update()
    {
        if(reaload <= 0)
        {
            Shoot();
            reaload = Rate;
        }
        reaload--;
    }

    protected override Vector3 GetShootDirection()
    {
        return transform.right;
    }
}
