/*
 * Shoots along its local right axis once every Rate frames. For example, Rate 5 fires on frames 1,
 * 6 and 11, since reload counts down each Update.
 */
using UnityEngine;

public class FireGargoyle : ShooterBase
{
    public int Rate = 5;

    int reload = 0;
    
    void Update()
    {
        if(reload <= 0)
        {
            Shoot();
            reload = Rate;
        }
        reload--;
    }

    protected override Vector3 GetShootDirection()
    {
        return transform.right;
    }
}
