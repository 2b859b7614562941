/*
 * Fires a projectile through ShooterBase.Shoot when the Fire button is pressed, the game is not
 * paused, and the current realm is in CanShootIn. The aim comes from the player's last cardinal
 * facing.
 */
using System.Linq;
using UnityEngine;

public class PlayerFireballShooter : ShooterBase
{
    void Update()
    {
        if (Time.timeScale == 0f)
            return;
        if (CanShootIn.Contains(Lantern.Instance.CurrentRealm) && Input.GetButtonDown("Fire"))
        {
            var playerController = GetComponent<PlayerController>();
            // No shot is fired until the player has moved once, because LastNonZeroDirection
            // starts at zero.
            if (playerController.LastNonZeroDirection.magnitude > 0)
                Shoot();
        }
    }

    protected override Vector3 GetShootDirection()
    {
        var playerController = GetComponent<PlayerController>();
        return playerController.LastNonZeroDirection;
    }
}
