/*
 * Exercises the player and the things it meets (movement and facing, respawn, the interaction
 * prompt, footsteps, fireballs from the player and a gargoyle, flammable objects, enemies and
 * patrols) by building bare components, setting input, time scale or fields, running frames and
 * asserting on the resulting state. Player() and Prefab() build the minimal player and fireball
 * the tests share, and Fireballs() gathers the live fireballs so shooting tests can count and
 * compare them. Inside each test the order of setting input and running frames decides what each
 * assertion sees.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : EngineTest
{
    /// <summary>
    /// Speed 10 on both axes, a Rigidbody2D whose velocity the movement test reads, and an Animator
    /// whose parameters the tests check.
    /// </summary>
    static PlayerController Player()
    {
        var player = Make<PlayerController>("Player");
        player.Speed = new Vector2(10, 10);
        player.gameObject.AddComponent<Rigidbody2D>();
        player.animator = player.gameObject.AddComponent<Animator>();
        return player;
    }

    /// <summary>
    /// The fireball is flagged as a prefab with a 30-frame lifespan and a separate sprite
    /// transform, which the flight test reads for sway; shooters copy it and one test instantiates
    /// it directly.
    /// </summary>
    static GameObject Prefab()
    {
        var fireball = Make<Fireball>("Fireball");
        fireball.gameObject.IsPrefab = true;
        fireball.Lifespan = 30;
        fireball.Sprite = new GameObject("sprite").transform;
        return fireball.gameObject;
    }

    /// <summary>
    /// Converts the Object[] result into Fireball[] so tests can index it, take its Length and
    /// compare instances.
    /// </summary>
    static Fireball[] Fireballs() => System.Array.ConvertAll(Object.FindObjectsOfType(typeof(Fireball), false), f => (Fireball)f);

    [Fact]
    public void PlayerMovesByTheAxesAndFacesAlongOneAxis()
    {
        var player = Player();
        Input.SetAxis("Horizontal", 1);
        Input.SetAxis("Vertical", 1);
        Run(3);
        Assert.Equal(1, player.animator.GetFloat("speed"), 4);
        // With both axes at 1, facing settles on the vertical axis, (0,1,0), while the body still
        // moves right.
        Assert.Equal(new Vector3(0, 1, 0), player.LastNonZeroDirection);
        Assert.True(player.GetComponent<Rigidbody2D>().velocity.x > 0);
        Input.SetAxis("Vertical", 0.5f);
        Run(3);
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 0);
        Run(3);
        // After horizontal 1 against vertical 0.5 and then release, speed is 0 but facing stays on
        // the last dominant axis, horizontal, in both the animator and LastNonZeroDirection.
        Assert.Equal((0f, 1f), (player.CurrentSpeed, player.animator.GetFloat("last_horizontal")));
        Assert.Equal(new Vector3(1, 0, 0), player.LastNonZeroDirection);
    }

    [Fact]
    public void RespawnFadesFromDeathColourToTheLastCheckpoint()
    {
        var fade = Fade();
        var image = fade.GetComponent<Image>();
        fade.DeathColor = new Color(1, 0, 0, 1);
        var player = Player();
        player.DeathSound = player.gameObject.AddComponent<AudioSource>();
        var checkpoint = Make<Collider2D>("Checkpoint");
        checkpoint.transform.position = new Vector3(5, 0, 0);
        Run();
        Send(player, "OnTriggerEnter2D", checkpoint);
        player.Respawn();
        // Right after Respawn: the death sound plays, time is frozen at scale 0 and the fade image
        // already shows DeathColor's red of 1.
        Assert.Equal((true, 0f, 1f), (player.DeathSound.isPlaying, Time.timeScale, image.color.r));
        // Caps the wait at 200 frames so the test ends even if the player never reaches the
        // checkpoint at (5,0,0).
        for (int i = 0; i < 200 && player.transform.position != checkpoint.transform.position; i++)
            Run();
        Assert.Equal((checkpoint.transform.position, 0f, 1f), (player.transform.position, Time.timeScale, image.color.a));
    }

    [Fact]
    public void PromptShowsOnAnInteractableAndHidesOnLeavingOrAnUntaggedCollider()
    {
        var player = Player();
        player.buttonHelp = Make<Image>();
        // A collider tagged "Interactable" shows the prompt; exiting with an untagged collider
        // hides it again.
        Send(player, "OnTriggerEnter2D", Make<Collider2D>("Interactable"));
        Assert.True(player.buttonHelp.gameObject.activeSelf);
        Send(player, "OnTriggerExit2D", Make<Collider2D>());
        Assert.False(player.buttonHelp.gameObject.activeSelf);
    }

    [Fact]
    public void FootstepsFadeUpWhileMovingAndDownWhenStillOrPaused()
    {
        var steps = Make<Footsteps>();
        steps.moving = Make<MovementBase>();
        steps.sound = steps.gameObject.AddComponent<AudioSource>();
        steps.moving.CurrentSpeed = 1;
        // 36 frames of movement bring the volume to 0.3; because it then sinks to at most 0.05
        // during 60 frames at time scale 0, the fade keeps running while paused.
        Run(36);
        Assert.Equal(0.3f, steps.sound.volume);
        Time.timeScale = 0;
        Run(60);
        Assert.InRange(steps.sound.volume, 0, 0.05f);
        Time.timeScale = 1;
        Run(36);
        Assert.Equal(0.3f, steps.sound.volume);
        steps.moving.CurrentSpeed = 0;
        Run(36);
        Assert.Equal(0, steps.sound.volume);
    }

    [Fact]
    public void PlayerShootsAlongItsFacingOnlyInItsRealmsAfterMovingUnpausedAndCooledDown()
    {
        var lantern = LanternWith(Realm.Fire);
        var player = Player();
        var shooter = player.gameObject.AddComponent<PlayerFireballShooter>();
        shooter.FireballPrefab = Prefab();
        shooter.CanShootIn = new[] { Realm.Fire };
        // Forty idle frames and a press in the allowed realm still spawn nothing, because the
        // player has not moved yet.
        Run(40);
        lantern.SetRealm(Realm.Fire);
        Press("Fire");
        Assert.Empty(Fireballs());
        Input.SetAxis("Horizontal", -1);
        Run(2);
        lantern.SetRealm(Realm.Basic);
        // After moving left, a press in Basic is refused because only Fire is allowed; the press
        // in Fire then shoots along the facing, (-1,0,0).
        Press("Fire");
        Assert.Empty(Fireballs());
        lantern.SetRealm(Realm.Fire);
        Press("Fire");
        var fireball = Assert.Single(Fireballs());
        Assert.Equal(new Vector3(-1, 0, 0), fireball.ShootDirection);
        // An immediate second press is held by the cooldown and a paused press is ignored, so the
        // count stays at one.
        Press("Fire");
        Time.timeScale = 0;
        Press("Fire");
        Time.timeScale = 1;
        Assert.Single(Fireballs());
        Run(30);
        Press("Fire");
        // After 30 frames exactly one fireball other than the first exists.
        Assert.Single(Fireballs(), f => f != fireball);
    }

    [Fact]
    public void GargoyleShootsAlongItsRightEveryRateFramesHeldBackByTheCooldown()
    {
        var gargoyle = Make<FireGargoyle>();
        gargoyle.FireballPrefab = Prefab();
        // With no cooldown, 10 frames give 2 fireballs heading along transform.right, (0,1,0).
        gargoyle.fireballCooldown = 0;
        gargoyle.transform.right = new Vector3(0, 1, 0);
        Run(10);
        Assert.Equal(2, Fireballs().Length);
        Assert.Equal(new Vector3(0, 1, 0), Fireballs()[0].ShootDirection);
        gargoyle.fireballCooldown = 10;
        // Over the next 15 frames, with cooldown 10, the count holds at 2; both earlier fireballs
        // are at most 25 frames old, under the 30-frame lifespan, so the steady count means none
        // were added.
        Run(15);
        Assert.Equal(2, Fireballs().Length);
    }

    [Fact]
    public void FireballFliesSwaysDiesAfterItsLifespanAndHitsWhatItTouches()
    {
        var fireball = Object.Instantiate(Prefab()).GetComponent<Fireball>();
        fireball.ShootDirection = new Vector3(0, 2, 0);
        // Speed (0,2,0) brings y to 1 after 12 frames, and the sprite drifts sideways from local x
        // 0.
        Run(12);
        Assert.Equal(1, fireball.transform.position.y, 3);
        Assert.NotEqual(0, fireball.Sprite.localPosition.x);
        // Twelve plus 18 frames reach the 30-frame lifespan, after which the destroyed object
        // compares equal to null.
        Run(18);
        Assert.True(fireball == null);
        Hit(Make<OnHit>());
        Run();
        Assert.Empty(Fireballs());
    }

    [Fact]
    public void FlamableObjectBurnsOnAHitAndATimedOneGoesOut()
    {
        var torch = Make<FlamableObject>();
        torch.CountDown = 1;
        var bonfire = Make<FlamableObject>();
        bonfire.Timed = false;
        Hit(torch);
        Hit(bonfire);
        // Both are lit after 54 frames; by frame 66 the timed torch (CountDown 1) has gone out
        // while the untimed bonfire burns on.
        Run(54);
        Assert.True(torch.On && bonfire.On);
        Run(12);
        Assert.False(torch.On);
        Assert.True(bonfire.On);
    }

    [Fact]
    public void EnemyWalksTurnsBackOnWallsAndWhenStuckRespawnsThePlayerAndDiesByFire()
    {
        // The fade is created because touching the player triggers a respawn, which in the respawn
        // test drives a fade image.
        Fade();
        var enemy = Make<Enemy>("Enemy");
        enemy.animator = enemy.gameObject.AddComponent<Animator>();
        enemy.Real = new GameObject("real");
        enemy.Spirit = new GameObject("spirit");
        enemy.DeathSound = enemy.gameObject.AddComponent<AudioSource>();
        enemy.speed = 2;
        void Touch(Collider2D other) => enemy.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(other));
        Run();
        Assert.Equal(1, enemy.animator.GetFloat("vertical_movement"));
        Touch(Make<Collider2D>());
        // An untagged collision reverses the walk, so velocity becomes (0,-2) at speed 2.
        Assert.Equal(new Vector2(0, -2), enemy.GetComponent<Rigidbody2D>().velocity);
        enemy.speed = 0;
        Run(60);
        Assert.Equal(1, enemy.animator.GetFloat("vertical_movement"));
        Touch(Collider(Player()));
        // Touching the player freezes time as the respawn does; a collider tagged "Fireball" then
        // hides both forms, marks the enemy dead and plays its death sound.
        Assert.Equal(0, Time.timeScale);
        Touch(Make<Collider2D>("Fireball"));
        Assert.False(enemy.Real.activeSelf || enemy.Spirit.activeSelf);
        Assert.True(enemy.isDead && enemy.DeathSound.isPlaying);
    }

    [Fact]
    public void PatrolGoesBackAndForthOrRound()
    {
        // Ping-pong runs back along the spots, "1232101", while looping returns from 3 to 0,
        // "12301".
        foreach (var (pingPong, order) in new[] { (true, "1232101"), (false, "12301") })
        {
            var patrol = Make<PatrolAI>();
            patrol.PingPong = pingPong;
            patrol.Speed = 200;
            patrol.MoveSpots = new Transform[4];
            for (int i = 0; i < 4; i++)
            {
                patrol.MoveSpots[i] = new GameObject("spot").transform;
                patrol.MoveSpots[i].position = new Vector3(i, 0, 0);
            }
            string visited = "";
            foreach (char _ in order)
            {
                // Speed 200 over a 0.02 frame is 4 units, more than the 1-unit spacing, so each
                // frame should land on the next spot and the x digits spell the visit order.
                Engine.Frame(0.02f);
                visited += patrol.transform.position.x;
            }
            Assert.Equal(order, visited);
        }
    }
}
