/*
 * Checks gaze-driven behaviour over simulated time. It covers buttons that lose health while
 * looked at and regenerate when left alone, the gaze controller's laser beam, weapon charging
 * against a tagged enemy, and links that load a level or open an address after a steady gaze.
 * Targets sit five units along z, in line with the gaze objects. Each test advances Host time and
 * then reads sprites, sounds, bar materials, the loaded level and the opened address.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GazeTests : SceneTest {
    readonly Sprite up = new Sprite(), hover = new Sprite(), down = new Sprite();

    /// <summary>A gaze button five units in front of the origin, with its progress bar.</summary>
    DestructableBehaviour Button(float totalHealth, out ProgressBarManager bar) {
        // The bar is fed through OnUpdate, so its status follows the health left; for example, 1
        // of 2 after one second gives 0.5.
        GameObject go = Inactive("button");
        go.transform.position = new Vector3(0, 0, 5);
        go.AddComponent<Collider>();
        DestructableBehaviour button = go.AddComponent<DestructableBehaviour>();
        button.gazeTag = "VR_GUI";
        button.totalHealth = totalHealth;
        button.image = Add<Image>();
        button.upStateSprite = up;
        button.hoverStateSprite = hover;
        button.downStateSprite = down;
        button.hoverSound = new AudioClip();
        button.clickSound = new AudioClip();
        ProgressBarManager progress = bar = Add<ProgressBarManager>("bar");
        progress.gameObject.AddComponent<Renderer>();
        button.OnUpdate.AddListener(() => button.updateHUDProgessBar(progress));
        go.SetActive(true);
        return button;
    }

    /// <summary>
    /// Tagged VR_GUI on the object itself, unlike Button, which sets gazeTag, and given a bar and a
    /// degredationDelay of 1 through Set.
    /// </summary>
    static T Link<T>() where T : MonoBehaviour {
        GameObject go = Inactive("link");
        go.transform.position = new Vector3(0, 0, 5);
        go.tag = "VR_GUI";
        go.AddComponent<Collider>();
        T link = go.AddComponent<T>();
        Set(link, "progressBar", Add<Renderer>("bar").gameObject);
        Set(link, "degredationDelay", 1f);
        go.SetActive(true);
        return link;
    }

    /// <summary>
    /// With a total health of 2, one second of gaze leaves the button hovered, its bar at 0.5 and
    /// the hover sound on the audio manager's source. By 2.1 seconds it is destroyed, shows the
    /// down sprite, plays the click sound, and its destruction listener has loaded Store.
    /// </summary>
    [Fact]
    public void J12_GazeButtons() {
        AudioManager audio = Add<AudioManager>("audio");
        Raycaster gaze = Add<Raycaster>("camera");
        bool looked = false;
        gaze.OnHit.AddListener(() => looked = true);
        ProgressBarManager bar;
        DestructableBehaviour button = Button(2, out bar);
        button.OnDestruction.AddListener(() => button.LoadLevel("Store"));
        Assert.Equal("VR_GUI", button.tag);

        Host.Run(1);
        Assert.True(looked);
        Assert.Equal(DestructableBehaviour.State.HOVER, button.currentState);
        Assert.Same(hover, button.image.sprite);
        Assert.Equal(0.5f, Status(bar.GetComponent<Renderer>().material), 1);
        AudioSource channel = audio.GetComponent<AudioSource>();
        Assert.Same(button.hoverSound, channel.clip);

        Host.Run(1.1f);
        Assert.True(button.destroyed);
        Assert.Same(down, button.image.sprite);
        Assert.Same(button.clickSound, channel.clip);
        Assert.Equal("Store", Application.loadedLevelName);
    }

    [Fact]
    public void Destructable_RegeneratesAfterAQuietDelay_ResetsAfterDestruction_AndTakesTheGazeMessage() {
        Add<AudioManager>("audio");
        Raycaster gaze = Add<Raycaster>("camera");
        ProgressBarManager bar;
        DestructableBehaviour button = Button(10, out bar);
        button.regenerationDelay = 1;
        button.regenerationAmount = 50;
        Material fill = bar.GetComponent<Renderer>().material;

        // With health 10, two seconds of gaze leave 8 of 10, so the bar shows 0.8.
        Host.Run(2);
        Assert.Equal(0.8f, Status(fill), 2);
        // With gaze off, the bar holds at 0.8 through 0.9 s, inside the 1 s regeneration delay,
        // and by 1.5 s regeneration at 50 a second has filled it.
        gaze.toggleInput();
        Host.Run(0.9f);
        Assert.Equal(0.8f, Status(fill), 2);
        Host.Run(0.6f);
        Assert.Equal(1f, Status(fill));

        // After the push, a bar set to 0.3 by hand is back at 1 after 0.3 s, so the button keeps
        // rewriting it.
        button.pushButton(false);
        Assert.Equal(DestructableBehaviour.State.DOWN, button.currentState);
        fill.SetFloat("_StatusPercent", 0.3f);
        Host.Run(0.3f);
        Assert.Equal(1f, Status(fill));
        // The reset due 1 second later has not happened at 0.9 s but has by 1.1 s, which brings
        // back the up sprite.
        button.DelayedReset(1);
        Host.Run(0.9f);
        Assert.True(button.destroyed);
        Host.Run(0.2f);
        Assert.False(button.destroyed);
        Assert.Same(up, button.image.sprite);

        // With gaze on again, the disableBehaviour message is expected to mark the button
        // destroyed while its state stays UP.
        gaze.toggleInput();
        gaze.messageToSend = "disableBehaviour";
        Host.Frame();
        Assert.True(button.destroyed);
        Assert.Equal(DestructableBehaviour.State.UP, button.currentState);
    }

    /// <summary>
    /// The SceneManager is disabled, so only its isPaused flag counts. While paused, the laser
    /// leaves the enemy untouched; once unpaused, it hovers the enemy, starts both sounds and shows
    /// a beam child of length 10.
    /// </summary>
    [Fact]
    public void J13_GazeLaser() {
        SceneManager scene = Add<SceneManager>("scene");
        scene.enabled = false;
        Add<F3DPool>("pool");
        GameObject enemy = new GameObject("enemy");
        enemy.transform.position = new Vector3(0, 0, 10.5f);
        enemy.AddComponent<Collider>();
        DestructableBehaviour health = enemy.AddComponent<DestructableBehaviour>();
        PlayerGazeController gaze = Add<PlayerGazeController>("camera");
        gaze.sceneManager = scene;
        gaze.projectileLocation = gaze.gameObject;
        gaze.projectilePrefab = Host.Prefab(new GameObject("beam"));
        gaze.projectilePrefab.AddComponent<F3DBeam>();
        gaze.laserLoop_AS = gaze.gameObject.AddComponent<AudioSource>();
        gaze.laserWarmup_AS = gaze.gameObject.AddComponent<AudioSource>();

        scene.isPaused = true;
        Host.Frame();
        Assert.Equal(DestructableBehaviour.State.UP, health.currentState);
        scene.isPaused = false;
        Host.Frame();
        Assert.Equal(DestructableBehaviour.State.HOVER, health.currentState);
        Assert.True(gaze.laserWarmup_AS.isPlaying);
        Assert.True(gaze.laserLoop_AS.isPlaying);
        F3DBeam beam = gaze.GetComponentInChildren<F3DBeam>();
        Assert.Equal(10, beam.MaxBeamLength);
        Assert.True(beam.gameObject.activeSelf);

        // Hiding the enemy hides the beam and stops the loop sound, and showing the enemy again
        // brings the beam back.
        enemy.SetActive(false);
        Host.Frame();
        Assert.False(beam.gameObject.activeSelf);
        Assert.False(gaze.laserLoop_AS.isPlaying);
        enemy.SetActive(true);
        Host.Frame();
        Assert.True(beam.gameObject.activeSelf);

        // A wall at z 3, in front of the enemy at 10.5, blocks the gaze and switches the beam off.
        Add<Collider>("wall").transform.position = new Vector3(0, 0, 3);
        Host.Frame();
        Assert.False(beam.gameObject.activeSelf);
        Assert.False(gaze.laserLoop_AS.isPlaying);
    }

    /// <summary>
    /// Within half a second the weapon's ray finds the tagged enemy, plays the weapon sound and
    /// drives the particle toggle to a partial count.
    /// </summary>
    [Fact]
    public void J14_WeaponCharge() {
        GameObject enemy = new GameObject("enemy");
        enemy.tag = "enemy";
        enemy.transform.position = new Vector3(0, 0, 10);
        Collider body = enemy.AddComponent<Collider>();
        GameObject particles = Inactive("particles");
        ParticleSystemToggle toggle = particles.AddComponent<ParticleSystemToggle>();
        toggle.pS = particles.AddComponent<ParticleSystem>();
        particles.SetActive(true);
        WeaponManager weapon = Add<WeaponManager>("weapon");
        weapon.baseDamageRating = 35;
        weapon.weaponGFX = Host.Prefab(new GameObject("flash"));
        weapon.weaponSFX = new[] { weapon.gameObject.AddComponent<AudioSource>() };
        GameObject hit = null;
        int deactivations = 0;
        weapon.OnRayHit.AddListener(go => hit = go);
        weapon.OnUpdateWeapon.AddListener(toggle.SetPercentActive);
        weapon.OnDeactivateWeapon.AddListener(() => deactivations++);

        Host.Run(0.5f);
        Assert.Same(enemy, hit);
        Assert.True(weapon.weaponSFX[0].isPlaying);
        int charged = toggle.pS.maxParticles;
        Assert.InRange(charged, 1, 999);
        // With the collider off, three seconds later the sound has stopped, the particle count is
        // 0 and deactivation has fired.
        body.enabled = false;
        Host.Run(3);
        Assert.False(weapon.weaponSFX[0].isPlaying);
        Assert.Equal(0, toggle.pS.maxParticles);
        Assert.True(deactivations > 0);

        float charge = 0;
        bool activated = false;
        weapon.OnChargeWeapon.AddListener(t => charge = t);
        weapon.OnActivateWeapon.AddListener(() => activated = true);
        // A one-second charge reports 1 at once and activates between 0.9 and 1.1 seconds.
        weapon.ActivateAfterCharge(1);
        Assert.Equal(1, charge);
        Host.Run(0.9f);
        Assert.False(activated);
        Host.Run(0.2f);
        Assert.True(activated);

        // A base damage of 35 times 2 gives 70, and the spawned effect is a clone of the flash
        // prefab.
        weapon.setDamageMultiplier(2);
        Assert.Equal(70, weapon.damageRating);
        Assert.Equal("flash(Clone)", weapon.SpawnWeaponGFX().name);
    }

    /// <summary>
    /// Under gaze, a level link shows 0.4 progress after half a second and has loaded Level after
    /// one second.
    /// </summary>
    [Fact]
    public void J15_GazeLinks() {
        Add<Raycaster>("camera");
        LevelLoadProgressBar level = Link<LevelLoadProgressBar>();
        level.levelToLoad = "Level";
        Host.Run(0.5f);
        Assert.Equal(0.4f, Status(level.progressBar.GetComponent<Renderer>().material), 2);
        Host.Run(0.5f);
        Assert.Equal("Level", Application.loadedLevelName);

        // The scene is cleared before the store link is tested; it has opened nothing at 1 s, and
        // by 1.2 s it has opened an https address with its bar past 0.8.
        Host.Clear();
        Add<Raycaster>("camera");
        DinoTrekAppLink store = Link<DinoTrekAppLink>();
        Host.Run(1);
        Assert.Null(Application.openedURL);
        Host.Run(0.2f);
        Assert.StartsWith("https://", Application.openedURL);
        Assert.True(Status(store.progressBar.GetComponent<Renderer>().material) > 0.8f);
    }
}
