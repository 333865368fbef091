/*
 * Tests the node-graph travel system and the fixed-route pathfinder. Local helpers build GeoNodes,
 * a GeoTraveller at one start node with a given speed, and PathNodes whose non-public fields are
 * set through reflection with Set. Tests run the host clock, then compare positions, visitor
 * counts and the order of arrival and departure events. At speed 10 with nodes 10 apart, each leg
 * takes one second, and the timing windows are built on that.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TravelTests : SceneTest {
    static GeoNode Node(float x, float z = 0) {
        GeoNode node = Add<GeoNode>("node");
        node.transform.position = new Vector3(x, 0, z);
        return node;
    }

    static GeoTraveller Traveller(GeoNode start, float speed) {
        GeoTraveller traveller = Add<GeoTraveller>("traveller");
        traveller.startLocations.Add(start);
        traveller.globalSpeed = speed;
        return traveller;
    }

    static PathNode Stop(float x, float z, float waitTime, params PathNode[] next) {
        PathNode node = Add<PathNode>("path node");
        node.transform.position = new Vector3(x, 0, z);
        // A stop with no following nodes is marked as a route end.
        node.isEndNode = next.Length == 0;
        Set(node, "possibleNextNodes", next);
        Set(node, "waitTime", waitTime);
        return node;
    }

    [Fact]
    public void J9_NodeGraphAndTraveller() {
        GeoNode a = Node(0), b = Node(10), c = Node(20);
        a.appendExistingNode(b);
        b.appendExistingNode(c);
        // At speed 5 a leg of 10 takes two seconds, so after one second the traveller is halfway
        // to b. By 4.5 s it has reached c.
        GeoTraveller traveller = Traveller(a, 5);
        List<GeoNode> arrivals = new List<GeoNode>();
        b.OnArrival.AddListener(t => arrivals.Add(b));
        c.OnArrival.AddListener(t => arrivals.Add(c));
        int departures = 0;
        bool ended = false;
        traveller.OnDeparture.AddListener(t => departures++);
        traveller.OnPathEnd.AddListener(t => ended = true);

        Host.Run(1);
        Assert.InRange(traveller.transform.position.x, 4.9f, 5.1f);
        Host.Run(3.5f);
        Assert.Equal(new[] { b, c }, arrivals);
        Assert.True(ended);
        // Departures are counted from a and b. No arrival is raised for a, where the traveller
        // starts.
        Assert.Equal(2, departures);
        Assert.Equal(0, b.getVisitorCount());
        Assert.Equal(1, c.getVisitorCount());
        Assert.InRange(traveller.transform.position.x, 19.75f, 20.25f);
    }

    [Fact]
    public void NodeLinks_CostsDependenciesRegistrationAndRemoval() {
        GeoNode a = Node(0), b = Node(10);
        a.appendExistingNode(b, true);
        // The repeated link is not duplicated, and one call links both nodes to each other.
        a.appendExistingNode(b);
        Assert.Equal(new[] { b }, a.connectedNodes);
        Assert.Equal(new[] { a }, b.connectedNodes);
        Assert.Equal(0, a.cost);
        GeoNode c = a.appendNewNode();
        Assert.Equal(a.transform.position, c.transform.position);
        Assert.Equal(-1, a.cost);
        Assert.Equal(1, c.cost);

        Host.Frame();
        Assert.Equal(-1, a.cost);
        Assert.Equal(1, b.cost);
        Assert.Equal(3, c.cost);

        GeoTraveller traveller = Traveller(a, 0), other = Traveller(a, 0);
        int arrivals = 0, departures = 0;
        b.OnArrival.AddListener(t => arrivals++);
        b.OnDeparture.AddListener(t => departures++);
        // Unregistering a traveller that was never registered raises no departure, so the counts
        // stay at one each.
        b.registerTravellers(new[] { traveller });
        b.unregisterTravellers(new[] { traveller, other });
        Assert.Equal(1, arrivals);
        Assert.Equal(1, departures);
        Assert.Equal(0, b.getVisitorCount());

        // The node is destroyed only after the next frame, and it drops out of a's connections.
        c.removeNode();
        Host.Frame();
        Assert.True(c == null);
        Assert.Equal(new[] { b }, a.connectedNodes);
    }

    [Fact]
    public void Traveller_KeepsItsHeading_AvoidsBacktracking_AndRemembersWithDeepMemory() {
        foreach (bool memory in new[] { false, true }) {
            // The constructor runs once per test, so each pass clears the scene itself.
            Host.Clear();
            GeoNode start = Node(0), junction = Node(10), east = Node(20), north = Node(10, 10);
            start.connectedNodes.Add(junction);
            // Links are one-way: north has none back, and start and east lead only to the
            // junction.
            junction.connectedNodes.AddRange(new[] { east, north, start });
            east.connectedNodes.Add(junction);
            List<GeoNode> arrivals = new List<GeoNode>();
            foreach (GeoNode node in new[] { start, junction, east, north }) {
                node.OnArrival.AddListener(t => arrivals.Add(node));
            }
            Traveller(start, 10).deepMemoryEnabled = memory;
            Host.Run(6.5f);
            // Heading east, the traveller goes on from the junction to east, then turns back past
            // the junction to start rather than retracing. At the third junction visit, without
            // memory it keeps heading east again. With deep memory it picks north, the branch it
            // has not taken.
            Assert.Equal(new[] { junction, east, junction, start, junction, memory ? north : east }, arrivals.GetRange(0, 6));
        }
    }

    [Fact]
    public void J10_NodeCommands() {
        GeoNode a = Node(0), b = Node(10), c = Node(20);
        a.appendExistingNode(b);
        b.appendExistingNode(c);
        NodeCommands commands = b.gameObject.AddComponent<NodeCommands>();
        commands.waitDuration = 3;
        b.OnArrival.AddListener(commands.WaitCommandTest);
        GeoTraveller traveller = Traveller(a, 10);

        // The traveller reaches b at one second and waits 3, so at 3.5 s it is still held at x=10.
        // By 4.5 s it has moved on about 5 units.
        Host.Run(3.5f);
        Assert.True(traveller.shouldWait);
        Assert.InRange(traveller.transform.position.x, 9.75f, 10.25f);
        Host.Run(1);
        Assert.False(traveller.shouldWait);
        Assert.True(traveller.transform.position.x > 11);
    }

    [Fact]
    public void NodeCommands_StopResumeEndWaitSpeedAndOneHealthSpawn() {
        GeoNode a = Node(0), b = Node(10), c = Node(20);
        a.appendExistingNode(b);
        b.appendExistingNode(c);
        NodeCommands atB = b.gameObject.AddComponent<NodeCommands>(), atC = c.gameObject.AddComponent<NodeCommands>();
        atB.waitDuration = 3;
        atC.waitDuration = 30;
        b.OnArrival.AddListener(atB.WaitCommandTest);
        c.OnArrival.AddListener(atC.WaitCommandTest);
        GeoTraveller traveller = Traveller(a, 10);
        bool ended = false;
        traveller.OnPathEnd.AddListener(t => ended = true);

        Host.Run(1.5f);
        atB.stopTraveller();
        // The traveller reached b at one second. stopTraveller keeps it there past the 4-second
        // end of its wait.
        Host.Run(4);
        Assert.InRange(traveller.transform.position.x, 9.75f, 10.25f);
        atB.SpeedUpTraveller(traveller);
        atB.resumeTraveller();
        Host.Run(0.4f);
        // Covering 10 units in 0.4 s needs at least 25 units per second, so the speed-up has taken
        // effect.
        Assert.InRange(traveller.transform.position.x, 19.75f, 20.25f);
        atB.ResetTravellerSpeed(traveller);
        Assert.Equal(1, traveller.modSpeed);
        Assert.False(ended);
        // The 30-second wait at c holds back the path end until EndWait releases it.
        atC.EndWait();
        Assert.True(ended);

        SceneManager scene = Add<SceneManager>();
        // The SceneManager is disabled so only its health flag takes part. The second spawn call
        // finds the flag cleared and spawns nothing.
        scene.enabled = false;
        scene.shouldSpawnHealth = true;
        GameObject health = Host.Prefab(new GameObject("health"));
        atB.SpawnItem(health);
        atB.SpawnItem(health);
        Transform spawned = Assert.Single(b.transform.Cast<Transform>());
        Assert.Equal(new Vector3(10, 2, 0), spawned.position);
        Assert.False(scene.shouldSpawnHealth);
    }

    [Fact]
    public void J11_FixedRoutes() {
        RoundScene round = Round();
        PathNode end = Stop(20, 0, 0);
        // This stop waits 30 seconds as an attack area tied to the first wave.
        PathNode fight = Stop(10, 0, 30, end);
        Set(fight, "isEnemyAttackArea", true);
        Set(fight, "enemyAttackers", new[] { round.waves[0].gameObject });
        PathNode start = Stop(0, 0, 1, fight);
        Pathfinder finder = Add<Pathfinder>("finder");
        finder.startNodes = new[] { start };
        finder.globalSpeed = 10;

        Host.Run(0.5f);
        Assert.Equal(0, GameDataManager.INSTANCE.getData().path);
        Assert.Equal(0, finder.transform.position.x);
        Host.Run(5);
        Assert.InRange(finder.transform.position.x, 9.75f, 10.25f);
        // Recording the wave's kill releases the stop well before its 30 seconds are up, and it
        // leaves no visitor behind.
        round.waves[0].droneDied(10);
        Host.Run(1.5f);
        Assert.InRange(finder.transform.position.x, 19.75f, 20.25f);
        Assert.Null(fight.visitor);
    }

    [Fact]
    public void Route_DiffersFromTheLastRun() {
        GameDataManager.makeInstance().getData().path = 0;
        PathNode end = Stop(20, 0, 0);
        PathNode left = Stop(10, 0, 0, end), right = Stop(10, 10, 0, end);
        PathNode start = Stop(0, 0, 0, left, right);
        Add<Pathfinder>("finder").startNodes = new[] { start };
        Host.Frame();
        // With 0 saved as the last route, the finder takes the second branch and stores 10 as the
        // new route.
        Assert.Equal(10, GameDataManager.INSTANCE.getData().path);
        Assert.Equal(1, start.nextLocation);
    }
}
