/*
 * Runs a set of smaller gameplay and editor components against the simulated host. It covers
 * pickups and score pops, objects that follow or copy a leader, path stepping, mesh and lightmap
 * offset tools, and a frame counter. Each test builds bare objects with the inherited Add helper
 * or the local At helper and assigns public fields before the first Host.Frame or Host.Run. It
 * then asserts on positions, text or material values. The SceneTest constructor clears the scene
 * and prefs, so no state carries between tests.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MiscTests : SceneTest {
    /// <summary>
    /// Gives tests a bare object at a chosen position to use as a target, spawn point or path
    /// point. It is left in the scene for the next constructor's Host.Clear.
    /// </summary>
    static GameObject At(float x, float y = 0, float z = 0) {
        GameObject go = new GameObject("point");
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    [Fact]
    public void J22_PickupsAndScorePop() {
        RoundScene round = Round();
        ItemBehaviours item = Add<ItemBehaviours>("pickup");
        DroneController drone = Add<DroneController>();
        // J7 shows that 15 damage leaves shields at 0.25 and a second 15 leaves health at 0.9. So
        // shields absorb 20 and health is out of 100. Here the first 30 takes all 20 shield and 10
        // health (0.9), and the second takes 30 more health (0.6).
        drone.attackDamage = 30;
        round.player.damagePlayer(drone);
        Host.Frame();
        round.player.damagePlayer(drone);
        Host.Frame();
        // 0.6 plus 100 is expected to stop at exactly full (1), not overflow.
        item.IncreasePlayerHealth(100);
        Host.Frame();
        Assert.Equal(1f, Status(round.hud.playerHealth));
        // Shields are still empty, so the full 30 lands on health, dropping it to 0.7. The heal
        // issued before the next frame is expected to leave it there.
        round.player.damagePlayer(drone);
        item.IncreasePlayerHealth(100);
        Host.Frame();
        Assert.Equal(0.7f, Status(round.hud.playerHealth), 3);
        item.AddCogs(5);
        // Currency starts at 0 because the constructor clears prefs, so 5 proves AddCogs writes
        // the pref directly.
        Assert.Equal(5, PlayerPrefs.GetInt("currency", 0));

        GameObject gem = Host.Prefab(new GameObject("gem"));
        // The item sits at x=1 and the spawn location at x=3. The clone under spawnLocation must
        // take x=3, proving SpawnItemAtLocation uses the location, not the item.
        item.transform.position = new Vector3(1, 0, 0);
        item.spawnLocation = At(3).transform;
        item.SpawnItem(gem);
        item.SpawnItemAtLocation(gem);
        Assert.Equal(new Vector3(3, 0, 0), Assert.Single(item.spawnLocation.Cast<Transform>()).position);
        // Two clones in total, one from each spawn call, but only one is parented under
        // spawnLocation.
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == "gem(Clone)"));

        item.noteRotation();
        float left = 0, right = 0;
        // 210 frames give the oscillation time to reach both extremes. The range checks allow one
        // degree either way around plus and minus 30.
        for (int frame = 0; frame < 210; frame++) {
            item.rotate(30);
            Host.Frame();
            // DeltaAngle maps an euler yaw of 330 to -30, so the sweep to both sides can be
            // measured around zero.
            float angle = Mathf.DeltaAngle(0, item.transform.eulerAngles.y);
            left = Math.Min(left, angle);
            right = Math.Max(right, angle);
        }
        Assert.InRange(left, -31, -29);
        Assert.InRange(right, 29, 31);

        ScoreFX pop = ((GameObject)UnityEngine.Object.Instantiate(round.sceneManager.scoreVisualEffect)).GetComponent<ScoreFX>();
        pop.init(Vector3.zero, 30);
        Assert.Equal("30", pop.scoreFrontText.text);
        // No kills have been scored yet, so the multiplier line is expected to stay empty.
        Assert.Equal("", pop.multiplierFrontText.text);
        item.DespawnAfterTimeframe(0.5f);
        Host.Run(1);
        // The comparison uses Unity's overloaded equality, which treats a destroyed component as
        // null.
        Assert.True(item == null);
        // After one second the pop's alpha is expected near half. It is expected to be destroyed
        // by 2.1 seconds.
        Assert.Equal(0.5f, pop.scoreFrontText.color.a, 1);
        Host.Run(1.1f);
        Assert.True(pop == null);

        // Six kills reach the x2 tier, which the HUD shows as "x2" (see RoundTests) and the pop
        // prints in capitals.
        for (int kill = 0; kill < 6; kill++) {
            round.sceneManager.IncreaseScoreWithMultipliers(10);
        }
        pop = ((GameObject)UnityEngine.Object.Instantiate(round.sceneManager.scoreVisualEffect)).GetComponent<ScoreFX>();
        pop.init(Vector3.zero, 30);
        Assert.Equal("X2", pop.multiplierFrontText.text);
    }

    [Fact]
    public void J23_Followers() {
        // The leader sits at (10, 0, 0) and is turned 90 degrees, so position and rotation copies
        // are distinguishable from defaults.
        GameObject leader = At(10);
        leader.transform.rotation = Quaternion.Euler(0, 90, 0);
        FollowPath path = Add<FollowPath>("path");
        path.transform.position = new Vector3(1, 2, 3);
        path.generateRandomPath = true;
        path.numberOfNodesToMake = 4;
        path.centerObject = leader;
        ElasticParent elastic = Add<ElasticParent>("elastic");
        elastic.parentReference = leader;
        elastic.offset = Vector3.up;
        MatchRotation match = Add<MatchRotation>("match");
        match.target = leader;
        HACKFollow follow = Add<HACKFollow>("follow");
        follow.parentToFollow = leader;
        // idle never gets a target, and the test expects it to disable itself on the first frame.
        GalnoVel.CopyRotationValue copy = Add<GalnoVel.CopyRotationValue>("copy"), idle = Add<GalnoVel.CopyRotationValue>("idle");
        copy.target = leader.transform;
        GameObject body = new GameObject("body");
        body.AddComponent<Rigidbody>();
        GalnoVel.AddForceToTarget pull = body.AddComponent<GalnoVel.AddForceToTarget>();
        pull.target = leader.transform;
        pull.force = 5;
        pull.mode = ForceMode.Acceleration;

        Host.Frame();
        Assert.Equal(4, path.path.Length);
        Assert.Equal(new Vector3(1, 2, 3), path.getCurrPoint());
        // The first node is the path object's own position. The generated ones must fall within 5
        // units of the leader's x of 10.
        Assert.All(path.path.Skip(1), p => Assert.InRange(p.transform.position.x, 5, 15));
        // The leader position plus the Vector3.up offset gives (10, 1, 0) after one frame.
        Assert.Equal(new Vector3(10, 1, 0), elastic.transform.position);
        Assert.Equal(leader.transform.rotation, match.transform.rotation);
        Assert.Equal(leader.transform.position, follow.transform.position);
        Assert.Equal(leader.transform.rotation, copy.transform.localRotation);
        Assert.False(idle.enabled);
        Host.Run(1);
        // The pull toward x=10 should have moved the body off the origin without passing the
        // leader within one second.
        Assert.InRange(body.transform.position.x, 0.1f, 10);
    }

    [Fact]
    public void FollowPath_WrapsWhenLooping_AndStaysAtTheEndsOtherwise() {
        FollowPath follow = Add<FollowPath>();
        follow.path = new[] { At(0), At(1), At(2) };
        // Both getters move the index. From index 0, looping wraps back to 2, then forward wraps
        // from 2 to 0.
        Assert.Equal(2, follow.getPrevPoint().x);
        Assert.Equal(0, follow.getNextPoint().x);
        follow.loop = false;
        // Without looping, stepping back from index 0 stays at 0. Two steps forward reach 2, and a
        // third stays there.
        Assert.Equal(0, follow.getPrevPoint().x);
        Assert.False(follow.isFollowingPath);
        follow.getNextPoint();
        follow.getNextPoint();
        Assert.Equal(2, follow.getNextPoint().x);
        Assert.True(follow.reachedEndPoint());
        // An index past the array is also treated as the end.
        follow.currentPointIndex = 5;
        Assert.True(follow.reachedEndPoint());
    }

    [Fact]
    public void J24_EditorTools() {
        Mesh asset = new Mesh { uv2 = new[] { new Vector2(0.5f, 0.5f) } };
        MeshFilter filter = Add<MeshFilter>("mesh");
        filter.sharedMesh = asset;
        TextureContainer texture = filter.gameObject.AddComponent<TextureContainer>();
        texture.saveOriginalOffsets();
        texture.offset = new Rect(0.5f, 0, 0.5f, 0.5f);
        texture.applyOffsets();
        // Each uv2 maps to (x + u*width, y + v*height). For (0.5, 0.5) that is (0.5+0.25, 0+0.25).
        Assert.Equal(new Vector2(0.75f, 0.25f), filter.mesh.uv2[0]);
        // Reading MeshFilter.mesh gives the filter its own copy, so the shared asset's uv2 must be
        // untouched.
        Assert.Equal(new Vector2(0.5f, 0.5f), asset.uv2[0]);
        texture.resetToOriginalOffsets();
        Assert.Equal(new Vector2(0.5f, 0.5f), texture.mesh().uv2[0]);

        Renderer renderer = Add<Renderer>("lightmapped");
        renderer.lightmapIndex = 3;
        renderer.lightmapScaleOffset = new Vector4(0.5f, 0.5f, 0.1f, 0.1f);
        LightmapContainer lightmap = renderer.gameObject.AddComponent<LightmapContainer>();
        lightmap.saveOriginalOffsets();
        lightmap.offset = new Rect(0.5f, 0.25f, 0.25f, 0.5f);
        lightmap.applyOffsets();
        // Scale is multiplied by the rect size (0.5*0.25, 0.5*0.5), and the offset becomes the
        // rect position (0.5, 0.25). The original 0.1 offsets are discarded.
        Assert.Equal(new Vector4(0.125f, 0.25f, 0.5f, 0.25f), renderer.lightmapScaleOffset);
        Assert.Equal(0, renderer.lightmapIndex);
        lightmap.resetToOriginalOffsets();
        Assert.Equal(new Vector4(0.5f, 0.5f, 0.1f, 0.1f), renderer.lightmapScaleOffset);
        Assert.Equal(3, renderer.lightmapIndex);
    }

    [Fact]
    public void J25_FrameCounter() {
        // The object starts inactive so displyRef is set before the FPS component wakes.
        GameObject counter = Inactive("fps");
        FPS fps = counter.AddComponent<FPS>();
        fps.displyRef = new[] { Add<Text>() };
        counter.SetActive(true);
        // At 1/64-second steps, 0.9 s is short of a full second, so nothing is shown yet. The next
        // 0.2 s crosses it and 64 frames are reported.
        Host.Run(0.9f, 1 / 64f);
        Assert.Equal("", fps.displyRef[0].text);
        Host.Run(0.2f, 1 / 64f);
        Assert.Equal("FPS: 64", fps.displyRef[0].text);
        Assert.Equal(60, Application.targetFrameRate);
    }
}
