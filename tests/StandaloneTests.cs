// L4, L6, L7: RecordTest, the scene helpers, the sandboxes and the older copies, each on objects of its own.
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using Bingo;
using DG.Tweening;
using ProBuilder2.Common;
using ProBuilder2.Examples;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

/// <summary>
/// Drives single gameplay and scene components on the engine harness, with each scene built by hand
/// from bare objects. Small helpers create objects with components, hold a key for one step, and
/// read the sorted distinct positions of a grid's children along one axis. Rig helpers assemble a
/// recorder with a spinning actor, the ghost controller with its two ships, and a trigger obstacle
/// with a moving child. Each test sets input, screen size or prefab sources, advances frames, and
/// checks transforms, meshes, texts and component state. OlderFloorTests runs a floor controller
/// inside a played game instead.
/// </summary>
public class StandaloneTests : EngineTest
{
    /// <summary>
    /// A null parent leaves the object at the scene root, and components are added in the order
    /// they are listed.
    /// </summary>
    static GameObject Go(string name, Transform parent = null, params System.Type[] components)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        foreach (var c in components) go.AddComponent(c);
        return go;
    }

    /// <summary>
    /// Builds a one-component object and returns that component, so a test can set its fields
    /// straight away.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component => Go(name, parent, typeof(T)).GetComponent<T>();

    /// <summary>
    /// Holds the key down for exactly one engine step and then releases it, so components that read
    /// the key see it on that frame only.
    /// </summary>
    static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Engine.Step();
        Input.SetKey(key, false);
    }

    /// <summary>
    /// Reads one coordinate of each direct child's local position, drops duplicates and sorts
    /// ascending; for a three-by-three tile grid this gives three values, such as -2560, 0 and
    /// 2560.
    /// </summary>
    static float[] Spots(Transform root, System.Func<Vector3, float> axis) =>
        Enumerable.Range(0, root.childCount).Select(i => axis(root.GetChild(i).localPosition)).Distinct().OrderBy(v => v).ToArray();

    // A spinning rigidbody actor and a RecordTest with its ReplayRecorder, started.
    static (RecordTest, Transform) RecordRig(string resourceName, string webURL)
    {
        // Gravity is off so the actor stays put and only its rotation changes, and the tiny mass
        // lets any spin show within half a second.
        var actor = Go("Cube", null, typeof(Rigidbody)).transform;
        var body = actor.GetComponent<Rigidbody>();
        body.useGravity = false;
        body.mass = 0.01f;
        // RecordTest shares its object with a ReplayRecorder, and its fields are set before the
        // first step so they are in place when it starts.
        var rig = Go("Recorder", null, typeof(ReplayRecorder)).AddComponent<RecordTest>();
        rig.actor = actor;
        rig.resourceName = resourceName;
        rig.webURL = webURL;
        // One step lets the components start before the caller presses keys or clicks buttons.
        Engine.Step();
        return (rig, actor);
    }

    [Fact]
    public void RecordTestRecordsOnSpacePlaysScrubsAndExports()
    {
        // The export writes to a relative Assets/Resources path, so that folder is created under
        // the persistent data path and made the working directory; the finally block restores the
        // old directory even if an assertion fails.
        var cwd = Directory.GetCurrentDirectory();
        Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "Assets/Resources"));
        Directory.SetCurrentDirectory(Application.persistentDataPath);
        try
        {
            var (_, actor) = RecordRig("Take", null);
            // Space starts recording, and the half-second run turns the actor so that the first
            // and last rotations differ.
            Press(KeyCode.Space);
            var first = actor.rotation;
            Engine.Run(0.5f);
            var last = actor.rotation;
            Assert.NotEqual(first, last);
            // The second press stops recording, and the actor must snap back to the rotation it
            // had when the take began.
            Press(KeyCode.Space);
            Assert.Equal(first, actor.rotation);
            // Playing for a full second must end on the last recorded rotation, and dragging the
            // slider to 0 must scrub back to the first one.
            GUILayout.Click("|>");
            Engine.Run(1f);
            Assert.Equal(last, actor.rotation);
            GUILayout.Drag(0f);
            Engine.Step(2);
            Assert.Equal(first, actor.rotation);
            // Only the end of the exported file is checked: it must close with the list of actor
            // names, here just Cube.
            GUILayout.Click("Export As JSON");
            Engine.Step();
            Assert.EndsWith("[\"Cube\"]]", File.ReadAllText("Assets/Resources/Take.txt"));

            // A second take records the live spin, not the first take played back.
            Press(KeyCode.Space);
            Engine.Run(0.5f);
            Assert.NotEqual(first, actor.rotation);
        }
        finally { Directory.SetCurrentDirectory(cwd); }
    }

    [Fact]
    public void RecordTestImportsFromAResourceAndGunzipsADownload()
    {
        // The RecordTestFilm resource holds a film that places the actor at (1, 2, 3), and two
        // steps are allowed for the import to apply it.
        var (_, actor) = RecordRig("RecordTestFilm", null);
        GUILayout.Click("Import JSON");
        Engine.Step(2);
        Assert.Equal(new Vector3(1, 2, 3), actor.position);

        // The same film text is gzipped into the persistent data folder so it can be fetched
        // through a file URL.
        var gz = Path.Combine(Application.persistentDataPath, "film.gz");
        Directory.CreateDirectory(Application.persistentDataPath);
        using (var zip = new GZipStream(File.Create(gz), CompressionLevel.Optimal))
            zip.Write(File.ReadAllBytes(Path.Combine(System.AppContext.BaseDirectory, "Resources/RecordTestFilm.txt")));
        // A second rig starts from a URL that must load nothing, so its ghost has to stay at the
        // origin.
        var (download, ghost) = RecordRig(null, "http://example.com/film.gz");
        GUILayout.Click("Get from WWW");
        Engine.Step(2);
        Assert.Equal(Vector3.zero, ghost.position);
        // Pointing at the local gzip file must succeed, and the film has to be decompressed and
        // applied, moving the ghost to (1, 2, 3).
        download.webURL = "file://" + gz;
        GUILayout.Click("Get from WWW");
        Engine.Step(2);
        Assert.Equal(new Vector3(1, 2, 3), ghost.position);
    }

    [Fact]
    public void CameraHelpersFollowBobTiltAndFitTheIpad()
    {
        var target = Go("Target").transform;
        target.position = new Vector3(0, 0, 100);
        // The target is 100 ahead on z, and the follow camera chases it at move speed 5.
        var follow = Add<CamFollow>("FollowCamera");
        follow.target = target;
        follow.m_moveSpeed = 5;
        var bobber = Go("BobCamera", null, typeof(CameraBobber)).transform;
        bobber.localPosition = new Vector3(0, 0, -5);
        Add<Canvas>("MainMenuCanvas").renderMode = RenderMode.WorldSpace;
        var tilted = Go("Tilted", null, typeof(Rotation)).transform;
        tilted.rotation = Quaternion.Euler(0, 30, 0);
        // A negative sideways acceleration must turn the Rotation object 2.5 degrees past the 30
        // it starts at, ending at 32.5.
        Input.acceleration = new Vector3(-0.5f, 0, 0);
        var scaler = Add<CanvasScaler>("Canvas");
        scaler.matchWidthOrHeight = 1f;
        // The iPad hack must react to a 1024 by 768 screen by setting the scaler's match to 0, so
        // the screen size is set before stepping and changed to 1080 by 1920 once the frames are
        // taken.
        scaler.gameObject.AddComponent<SomeIpadHack>();
        (Screen.width, Screen.height) = (1024, 768);
        // Samples the bobbing camera over 120 frames; every sample must stay within one unit on x
        // and y with z fixed at -5, and more than 100 of them must differ.
        var bobs = Enumerable.Range(0, 120).Select(_ => { Engine.Step(); return bobber.localPosition; }).ToList();
        (Screen.width, Screen.height) = (1080, 1920);

        // After 120 frames the camera should sit 11 short of the target and 2 above it, at (0, 2,
        // 89), facing it.
        Assert.True(Vector3.Distance(new Vector3(0, 2, 89), follow.transform.position) < 0.1f);
        Assert.True(Vector3.Dot(follow.transform.forward, (target.position - follow.transform.position).normalized) > 0.9999f);
        Assert.All(bobs, p => Assert.True(Mathf.Abs(p.x) <= 1 && Mathf.Abs(p.y) <= 1 && p.z == -5));
        Assert.True(bobs.Distinct().Count() > 100);
        Assert.Equal(32.5f, tilted.eulerAngles.y, 3);
        Assert.Equal(0f, scaler.matchWidthOrHeight);
    }

    [Fact]
    public void SceneHelpersColourTurnInsideOutAndPoint()
    {
        // HueCube builds its own cube mesh, which the test finds below by its pb_Object type.
        Go("HueCube", null, typeof(HueCube));
        var dome = Go("Dome", null, typeof(MeshFilter), typeof(MeshCollider));
        // A single triangle with up normals, so reversing it must give down normals and the
        // winding 1, 0, 2.
        dome.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new Vector3[3], normals = new[] { Vector3.up, Vector3.up, Vector3.up }, triangles = new[] { 0, 1, 2 } };
        dome.AddComponent<ReverseNormals>();
        // The kinematic rigidbody lets the cursor's sphere register trigger contacts with the
        // button without falling.
        var cursor = Go("Cursor", null, typeof(SphereCollider), typeof(Rigidbody));
        cursor.GetComponent<Rigidbody>().isKinematic = true;
        var vr = cursor.AddComponent<VRCursor>();
        // At this sensitivity, the mouse at (200, 100) must put the cursor at (2, 0, 0), on the
        // button's trigger box.
        vr.xSens = vr.ySens = 0.01f;
        var button = Go("Button", null, typeof(BoxCollider));
        button.GetComponent<BoxCollider>().isTrigger = true;
        button.transform.position = new Vector3(2, 0, 0);
        // These components are only added and stepped; nothing about them is checked.
        Go("Extras", null, typeof(SpeedlineEffect), typeof(TerrainObject), typeof(AmplifyColorEffect), typeof(GridOverlay));
        Input.mousePosition = new Vector3(200, 100);
        Engine.Step(2);

        var cube = Object.FindObjectOfType<pb_Object>();
        var colors = cube.GetComponent<MeshFilter>().sharedMesh.colors;
        // Each shared-index group is one corner shared by several vertices, so the cube must give
        // its eight corners eight colours, with every copy in a group matching the group's first
        // vertex.
        Assert.Equal(8, cube.sharedIndices.Select(g => colors[g.array[0]]).Distinct().Count());
        Assert.All(cube.sharedIndices, g => Assert.All(g.array, n => Assert.Equal(colors[g.array[0]], colors[n])));
        Assert.Equal(new Color(0.5f, 1, 0, 1), colors[cube.sharedIndices[2].array[0]]);
        // Reading mesh rather than sharedMesh gets the per-object mesh that ReverseNormals flips,
        // and the collider must use that same instance.
        var mesh = dome.GetComponent<MeshFilter>().mesh;
        Assert.Equal(new[] { -Vector3.up, -Vector3.up, -Vector3.up }, mesh.normals);
        Assert.Equal(new[] { 1, 0, 2 }, mesh.triangles);
        Assert.Same(mesh, dome.GetComponent<MeshCollider>().sharedMesh);
        Assert.Equal(new Vector3(2, 0, 0), VRInputModule.cursorPosition);
        Assert.Same(button, VRInputModule.targetObject);
        // After the target is cleared, a mouse click must set it again while the cursor still sits
        // over the button.
        VRInputModule.targetObject = null;
        Press(KeyCode.Mouse0);
        Assert.Same(button, VRInputModule.targetObject);
        // Moving the mouse three times as far along x takes the cursor off the button, so the
        // target must clear.
        Input.mousePosition = new Vector3(600, 100);
        Engine.Step(2);
        Assert.Null(VRInputModule.targetObject);

        // A second mesh with no MeshCollider must still be flipped, and its step must log no
        // error.
        var shell = Go("Shell", null, typeof(MeshFilter));
        shell.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new Vector3[3], normals = new[] { Vector3.up, Vector3.up, Vector3.up }, triangles = new[] { 0, 1, 2 } };
        shell.AddComponent<ReverseNormals>();
        Assert.DoesNotContain("Error", Logged(() => Engine.Step()));
        Assert.Equal(new[] { 1, 0, 2 }, shell.GetComponent<MeshFilter>().mesh.triangles);
    }

    /// <summary>
    /// Captures whatever is written to the console while the action runs, and restores the previous
    /// writer in finally even if the action throws.
    /// </summary>
    static string Logged(System.Action act)
    {
        var log = new StringWriter();
        var stdout = System.Console.Out;
        System.Console.SetOut(log);
        try { act(); }
        finally { System.Console.SetOut(stdout); }
        return log.ToString();
    }

    [Fact]
    public void ShipTestJumpsOffRampsTurnsOnItsKeysAndRolls()
    {
        var go = Go("ShipTest", null, typeof(Rigidbody), typeof(BoxCollider));
        Go("Model", go.transform);
        // The Model child and the camera under its CameraHandle are built before ShipTest is
        // added, so they exist when it starts.
        var cam = Go("Camera", Go("CameraHandle", go.transform).transform).transform;
        go.transform.position = new Vector3(0, 5, 0);
        var ramp = Go("Ramp", null, typeof(BoxCollider));
        // The ramp is on layer 16 with the ship 5 above it, and within three steps the ship must
        // be moving upward.
        ramp.layer = 16;
        ramp.GetComponent<BoxCollider>().size = new Vector3(50, 1, 50);
        var ship = go.AddComponent<ShipTest>();
        var body = go.GetComponent<Rigidbody>();
        Engine.Step(3);
        Assert.True(body.velocity.y > 0);

        // Unity's default Horizontal axis follows the A and D keys.
        Input.SetKey(KeyCode.A, true);
        Input.SetAxis("Horizontal", -1);
        // Holding left for 2.1 seconds must push the ship faster than 400 to the left and roll the
        // camera to 3 degrees on z.
        Engine.Run(2.1f);
        Assert.True(body.velocity.x < -400);
        Assert.Equal(3f, cam.eulerAngles.z, 1);
        Input.SetKey(KeyCode.A, false);
        // Releasing A while the axis still reads -0.5 must set stopRotate for a moment, and it
        // must clear within 0.6 seconds.
        Input.SetAxis("Horizontal", -0.5f);
        Engine.Step();
        Assert.True(ship.stopRotate);
        Engine.Run(0.6f);
        Assert.False(ship.stopRotate);
        Input.SetKey(KeyCode.D, true);
        Input.SetAxis("Horizontal", 1);
        Engine.Run(1f);
        Assert.True(body.velocity.x > 400);
    }

    [Fact]
    public void ShipSteersToTheTouchedSideScoresItsDistanceAndCrashesIntoBoxes()
    {
        var go = Go("Ship", null, typeof(Rigidbody));
        // With gravity off, only steering and forward thrust move the ship.
        go.GetComponent<Rigidbody>().useGravity = false;
        var model = Go("Model", go.transform);
        var ship = go.AddComponent<Ship>();
        ship.p_explosion = Add<ParticleSystem>("Explosion");
        ship.t_score = Add<Text>("Score");
        // Queues one stationary touch per step on the right side, and after 60 steps the ship must
        // be heading right and moving forward faster than 50.
        for (int i = 0; i < 60; i++) Input.QueueTouches(new Touch { position = new Vector2(900, 500), phase = TouchPhase.Stationary });
        Engine.Step(60);
        var body = go.GetComponent<Rigidbody>();
        Assert.True(body.velocity.x > 0 && body.velocity.z > 50);
        // The score label shows the z distance travelled, rounded and given thousands separators
        // by the n0 format.
        Assert.Equal(string.Format("{0:n0}", Mathf.RoundToInt(go.transform.position.z)), ship.t_score.text);

        // The box sits on layer 10, ten units wide and centred 8 ahead.
        var box = Go("Box", null, typeof(BoxCollider));
        box.layer = 10;
        box.transform.position = go.transform.position + new Vector3(0, 0, 8);
        box.transform.localScale = Vector3.one * 10;
        Engine.Step();
        Assert.False(model.activeSelf);
        Assert.True(ship.p_explosion.isPlaying);
        // The explosion must appear at the box's near face, half its scaled size (5) in front of
        // its centre.
        Assert.Equal(box.transform.position.z - 5, ship.p_explosion.transform.position.z, 3);
    }

    static ReplayShipController GhostShip(Transform parent, string name)
    {
        // Builds the hierarchy the ghost ship uses: Model, then Tail Glow holding Flare and Shine,
        // plus Explosion and Trail. The ship starts at z -2000, so a later reset to the origin
        // shows up.
        var ship = Go(name, parent);
        var glow = Go("Tail Glow", Go("Model", ship.transform).transform).transform;
        Go("Flare", glow, typeof(ParticleSystemRenderer));
        Go("Shine", glow, typeof(ParticleSystemRenderer));
        Go("Explosion", ship.transform, typeof(ParticleSystem));
        Go("Trail", ship.transform, typeof(TrailRenderer));
        ship.transform.position = new Vector3(0, 0, -2000);
        return ship.AddComponent<ReplayShipController>();
    }

    // The ghost controller with its two ships and recorders, its last-run recorder recording a runner.
    static (GhostController, ReplayShipController, ReplayShipController, ReplayRecorder, Transform) GhostRig()
    {
        // Both ships and both recorders are made children of the controller before Initialize
        // runs.
        var ghosts = Add<GhostController>("GhostController");
        var last = GhostShip(ghosts.transform, "LastRunShip");
        var best = GhostShip(ghosts.transform, "BestShip");
        var recorder = Add<ReplayRecorder>("ReplayLastRunRecorder", ghosts.transform);
        Go("ReplayBestRunRecorder", ghosts.transform, typeof(ReplayRecorder));
        ghosts.Initialize(null, null);
        var runner = Go("Runner").transform;
        // The last-run recorder films a separate runner under the name ShipR, and the runner is
        // moved after recording starts so the film has a position to replay.
        recorder.AddActor("ShipR", runner);
        recorder.StartRecording();
        runner.position = new Vector3(3, 0, 50);
        return (ghosts, last, best, recorder, runner);
    }

    [Fact]
    public void GhostControllerPlaysBackOnItsShipsStopsRecordingOnPauseAndParksThem()
    {
        var (ghosts, last, best, recorder, runner) = GhostRig();
        Engine.Step();
        // The pause event must stop the last-run recorder, and playing its film back at time 1
        // must put the last-run ship where the runner stood.
        Messenger.Send(RecordEvent.PAUSERECORD);
        Assert.False(recorder.IsRecording);
        recorder.PlayAt(recorder.StopRecording(), 1f, true);
        Assert.Equal(runner.position, last.shipTransform.position);

        // Resetting must park both ships at the origin, hide their models and set the best ship's
        // trail time to zero.
        ghosts.ResetRecorder();
        Assert.Equal(Vector3.zero, last.shipTransform.position);
        Assert.Equal(Vector3.zero, best.shipTransform.position);
        Assert.False(best.shipChildTransform.gameObject.activeSelf);
        Assert.False(last.shipChildTransform.gameObject.activeSelf);
        Assert.Equal(0f, best.transform.Find("Trail").GetComponent<TrailRenderer>().time);
    }

    [Fact]
    public void GhostControllerLoadsTheBestRunSavedWithTheWorldSeed()
    {
        var (ghosts, _, _, recorder, _) = GhostRig();
        Engine.Step(3);
        var film = recorder.StopRecording();
        // The seed is stored as text, and the film file ends with the same seed appended straight
        // after the JSON as sixteen uppercase hex digits; loading must then yield a best-run film
        // of the same length.
        PlayerPrefs.SetString("WorldSeed", "12345");
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "Film.txt"), recorder.ExportFilmAsJSON(film) + 12345UL.ToString("X16"));
        // InitGhostRecorder is non-public, so it is invoked through reflection.
        typeof(GhostController).GetMethod("InitGhostRecorder", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ghosts, null);
        Assert.Equal(film.FrameCount, ghosts.recordingBestRunFilm.FrameCount);
    }

    [Fact]
    public void InGameControllerShowsDistanceScoreTiltAndPowerupCountdown()
    {
        var hud = Go("InGame", null, typeof(Model));
        Text Label(string name, Transform parent) => Go(name, parent, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        var distance = Label("TextDistance", hud.transform);
        var score = Label("TextScore", hud.transform);
        var panel = Go("IngamePanel", hud.transform, typeof(RectTransform)).transform;
        var info = Go("PowerupInfo", hud.transform);
        var type = Label("PowerupTypeText", info.transform);
        Label("TimeText", info.transform);
        // The view is added before the controller, and one step lets both start before Initialize.
        hud.AddComponent<InGameView>();
        var hudController = hud.AddComponent<InGameController>();
        Engine.Step();

        hudController.Initialize();
        // 1234.6 must show as "1,235 ", and scores of 10 and 15.4 must show "25 ", so SetScore
        // adds to the total rather than replacing it.
        hudController.SetDistance(1234.6f);
        hudController.SetScore(10);
        hudController.SetScore(15.4f);
        // A tilt of 1 must leave the panel's local y angle just under 360, about half a degree to
        // the left.
        hudController.SetIngameRotation(1, 0);
        Assert.False(info.activeSelf);
        Assert.Equal("1,235 ", distance.text);
        Assert.Equal("25 ", score.text);
        Assert.InRange(panel.localEulerAngles.y, 359.4f, 359.6f);
        // A half-second powerup shows the info with its type and must hide again within 0.6
        // seconds.
        hudController.ShowPowerupInfo("MAGNET", 0.5f);
        Assert.True(info.activeSelf);
        Assert.Equal("MAGNET", type.text);
        Engine.Run(0.6f);
        Assert.False(info.activeSelf);
    }

    [Fact]
    public void TerrainAndFloorGridsRecycleTheirTiles()
    {
        var player = Go("Player").transform;
        var terrain = Go("Terrain");
        // The object stays inactive while its fields are assigned, so TerrainTest starts with its
        // player, sphere and tile pattern already set.
        terrain.SetActive(false);
        var grid = terrain.AddComponent<TerrainTest>();
        grid.m_player = player;
        grid.m_sphere = Go("Sphere").transform;
        grid.pattern = Go("Tile");
        terrain.SetActive(true);
        Engine.Step();
        // With the player at the origin, the nine 2560-unit tiles span -2560 to 2560 across and 0
        // to 5120 ahead.
        Assert.Equal(new[] { -2560f, 0, 2560 }, Spots(terrain.transform, p => p.x));
        Assert.Equal(new[] { 0f, 2560, 5120 }, Spots(terrain.transform, p => p.z));
        // Moving the player to x 1500 must shift the columns one tile right, to 0, 2560 and 5120,
        // while the sphere follows the player on x and z at height 0.
        player.position = new Vector3(1500, 30, 1000);
        Engine.Step();
        Assert.Equal(new[] { 0f, 2560, 5120 }, Spots(terrain.transform, p => p.x));
        Assert.Equal(new Vector3(1500, 0, 1000), grid.m_sphere.position);
        // Toggling the object off and on must not add tiles, so the grid stays at nine.
        terrain.SetActive(false);
        terrain.SetActive(true);
        Assert.Equal(9, terrain.transform.childCount);

        var tile = Go("FloorTile", null, typeof(MeshRenderer));
        tile.transform.localScale = new Vector3(100, 1, 100);
        var domePrefab = Go("Dome");
        // Prefab loading is pointed at the test's tile and dome only while LoadResources runs.
        Resources.PrefabSource = (path, type) => path == "Prefabs/Floor" ? tile : path == "Prefabs/Dome" ? domePrefab : null;
        var floor = Go("Floor", null, typeof(FloorModel), typeof(FloorView));
        var model = floor.GetComponent<FloorModel>();
        model.LoadResources();
        Resources.PrefabSource = null;
        var view = floor.GetComponent<FloorView>();
        view.Initialize(model);
        // Recycling front and then left moves the centre one 100-unit tile along each axis, to
        // (-100, 0, 100).
        view.RecyleFloor(Direction.Front);
        view.RecyleFloor(Direction.Left);
        Assert.Equal(new Vector3(-100, 0, 100), view.CenterFloorTransform.position);
        Assert.Same(floor.transform, view.dome.transform.parent);

        // A grid of six by six tiles moves each of its six columns a tile ahead.
        model.tileSize = 6;
        var wide = Go("WideFloor", null, typeof(FloorView)).GetComponent<FloorView>();
        wide.Initialize(model);
        wide.RecyleFloor(Direction.Front);
        var tiles = wide.GetComponentsInChildren<MeshRenderer>().Select(r => r.transform.localPosition).ToList();
        Assert.Equal(36, tiles.Count);
        // Six z values 100 apart, from -200 to 300, show that all 36 tiles still form six rows
        // after the move.
        Assert.Equal(new[] { -200f, -100, 0, 100, 200, 300 }, tiles.Select(p => p.z).Distinct().OrderBy(z => z));
    }

    // A trigger obstacle with its moving child and the child's dust, and a player body to fly through it.
    static (T, Transform, ParticleSystem) TriggerObstacle<T>() where T : Component
    {
        // The obstacle carries a trigger box and is named after its component type, and the Dust
        // effect sits on the moving child that is returned.
        var go = Go(typeof(T).Name, null, typeof(BoxCollider));
        go.GetComponent<BoxCollider>().isTrigger = true;
        var ball = Go("Ball", go.transform).transform;
        return (go.AddComponent<T>(), ball, Add<ParticleSystem>("Dust", ball));
    }

    /// <summary>
    /// Steps with the player 100 behind and then steps again with it on the obstacle, so the
    /// trigger is entered from outside.
    /// </summary>
    static void FlyThrough(Transform player)
    {
        player.position = new Vector3(0, 0, -100);
        Engine.Step(2);
        player.position = Vector3.zero;
        Engine.Step(2);
    }

    [Fact]
    public void SphereObstaclesFallOrRollOncePerUseAndAgainWhenReused()
    {
        var player = Go("Player", null, typeof(Rigidbody), typeof(BoxCollider));
        // The player is put on the layer named Player and made kinematic so it holds the positions
        // it is given.
        player.layer = LayerMask.NameToLayer("Player");
        player.GetComponent<Rigidbody>().isKinematic = true;
        Add<Camera>("Camera").gameObject.tag = "MainCamera";
        var (falling, ball, dust) = TriggerObstacle<GrowingSphere>();
        // The ball starts 700 above its parent, and one pass must drop it to 0 and play the dust.
        Assert.Equal(700f, ball.localPosition.y);
        FlyThrough(player.transform);
        Engine.Run(1f);
        Assert.Equal(0f, ball.position.y);
        Assert.True(dust.isPlaying);
        // With the dust stopped, a second pass must not play it again, so the sphere falls only
        // once per activation.
        dust.Stop();
        FlyThrough(player.transform);
        Engine.Run(1f);
        Assert.False(dust.isPlaying);
        // Reactivating must put the ball back at 700, and the next pass must drop it again.
        falling.gameObject.SetActive(false);
        falling.gameObject.SetActive(true);
        Assert.Equal(700f, ball.localPosition.y);
        FlyThrough(player.transform);
        Engine.Run(1f);
        Assert.Equal(0f, ball.position.y);

        var (rolling, sphere, _) = TriggerObstacle<TiltingSphere>();
        // The falling sphere is destroyed so the next pass can trigger only the tilting one.
        Object.Destroy(falling.gameObject);
        FlyThrough(player.transform);
        Engine.Run(0.5f);
        Assert.NotEqual(0f, sphere.position.x);
        // The tween is killed and the sphere recentred while it is inactive, and after
        // reactivation a new pass must roll it off x 0 again.
        sphere.DOKill();
        rolling.gameObject.SetActive(false);
        sphere.position = Vector3.zero;
        rolling.gameObject.SetActive(true);
        FlyThrough(player.transform);
        Engine.Run(0.5f);
        Assert.NotEqual(0f, sphere.position.x);
    }

    [Fact]
    public void OlderObstacleCopiesPlaceBoxesAheadOfTheShipAndPoolAHundred()
    {
        var ship = Go("Ship").transform;
        var box = Go("Box").AddComponent<Box>();
        Go("Cube", box.transform).SetActive(false);
        // With radius 200, the box must land 900 to 1620 ahead of the ship at height -5, with its
        // Cube child still hidden.
        box.Initialize(ship, BoxType.Default, ObstacleType.Box, 200);
        Assert.InRange(box.transform.position.z, 900, 1620);
        Assert.Equal(-5, box.transform.position.y);
        Assert.False(box.transform.GetChild(0).gameObject.activeSelf);
        // After the respawn event is sent with false, moving the ship 1000 past the box must
        // respawn it in the same window ahead and show its shape.
        Messenger.Send(GameEventTags.STOPOBJECTRESPAWN, false);
        ship.position = box.transform.position + new Vector3(0, 0, 1000);
        Engine.Step();
        Assert.InRange(box.transform.position.z - ship.position.z, 900, 1620);
        Assert.True(box.transform.GetChild(0).gameObject.activeSelf);

        // A box of every shape: a rectangle sets up, and a mixed one draws a box or a cone at each spawn.
        Box Shapes()
        {
            // Child order matters: index 3 is the Rectangle, which gets a Pivot, and the checks
            // read the shapes by index 0 to 4.
            var shapes = Go("Shapes").AddComponent<Box>();
            foreach (var shape in new[] { "Box", "Cone", "Sphere", "Rectangle", "Cylinder" }) Go(shape, shapes.transform).SetActive(false);
            Go("Pivot", shapes.transform.GetChild(3));
            return shapes;
        }
        var rectangle = Shapes();
        rectangle.Initialize(ship, BoxType.Default, ObstacleType.Rectangle, 200);
        Assert.Equal(-5, rectangle.transform.position.y);
        // Seeding the random generator makes the twelve respawns below repeatable.
        Random.InitState(5);
        var mixed = Shapes();
        mixed.Initialize(ship, BoxType.Default, ObstacleType.Combination1, 200);
        Messenger.Send(GameEventTags.STOPOBJECTRESPAWN, false);
        // Each respawn must leave exactly one shape active, and across twelve respawns only Box
        // (0) and Cone (1) may appear.
        var drawn = Enumerable.Range(0, 12).Select(_ =>
        {
            ship.position = mixed.transform.position + new Vector3(0, 0, 1000);
            Engine.Step();
            return Enumerable.Range(0, 5).Single(i => mixed.transform.GetChild(i).gameObject.activeSelf);
        }).Distinct().OrderBy(i => i);
        Assert.Equal(new[] { 0, 1 }, drawn);

        var boxes = Go("Boxes", null, typeof(BoxModel), typeof(BoxView), typeof(BoxController));
        var model = boxes.GetComponent<BoxModel>();
        var view = boxes.GetComponent<BoxView>();
        model.type = BoxType.Growing;
        // Initialize must replace the Growing type with Default and set the radius to 200.
        view.Initialize(model, ship);
        Assert.Equal(BoxType.Default, model.type);
        Assert.Equal(200f, model.obstacleRadius);
        var entry = Go("Entry");
        entry.SetActive(false);
        model.obstacleEntryList.Add(entry);
        // Placing the entry must activate the listed entry object and put it 700 ahead of the
        // ship.
        view.PlaceEntryPoint(ship, 100, true);
        Assert.True(entry.activeSelf);
        Assert.Equal(ship.position.z + 700, entry.transform.position.z);
        view.exitPoint = Go("ExitPoint");
        Go("Left", view.exitPoint.transform);
        Go("Right", view.exitPoint.transform);
        // The exit must sit 2625 ahead at height -15 on the ship's x, with Right 820 to the side
        // and Left hidden, and its x must follow the ship after the next step.
        view.PlaceExitPoint(ship, 100);
        Assert.Equal(new Vector3(ship.position.x, -15, ship.position.z + 2625), view.GetExitPointPos());
        Assert.Equal(new Vector3(820, 0, 0), view.exitPoint.transform.GetChild(1).localPosition);
        Assert.False(view.exitPoint.transform.GetChild(0).gameObject.activeSelf);
        ship.position += new Vector3(50, 0, 0);
        Engine.Step();
        Assert.Equal(ship.position.x, view.GetExitPointPos().x);

        var prefab = Go("BoxPrefab", null, typeof(BoxCollider));
        // The box prefab source is set only around the Add call that creates the pool.
        Resources.PrefabSource = (path, type) => path == "Prefabs/Box" ? prefab : null;
        var pool = Add<PoolManager>("Pool");
        Resources.PrefabSource = null;
        Engine.Step();
        Assert.Same(pool, PoolManager.instance);
        // After one step the pool holds a hundred obstacles, each parented under an object named
        // Obstacle.
        Assert.Equal(100, pool.GetObstacleList().Count);
        Assert.All(pool.GetObstacleList(), o => Assert.Equal("Obstacle", o.transform.parent.name));
    }
}

public class OlderFloorTests : GameTest
{
    [Fact]
    public void FloorControllerKeepsItsGridUnderTheShipInARun()
    {
        // Play runs with the game's own prefab source, so the wrapper replaces only the floor
        // prefab, passes every other path to the scene's source, and puts that source back after
        // Initialize.
        Play();
        var tile = new GameObject("FloorTile");
        tile.AddComponent<MeshRenderer>();
        tile.transform.localScale = new Vector3(100, 1, 100);
        var scene = Resources.PrefabSource;
        Resources.PrefabSource = (path, type) => path == "Prefabs/Floor" ? tile : scene(path, type);
        var floor = new GameObject("Floor");
        // The floor stays inactive while its three components are added, so they start together.
        floor.SetActive(false);
        floor.AddComponent<FloorModel>();
        var view = floor.AddComponent<FloorView>();
        var controller = floor.AddComponent<FloorController>();
        floor.SetActive(true);
        controller.Initialize();
        Resources.PrefabSource = scene;
        // Waits up to two seconds for the centre tile to reach the ship, then requires it to stay
        // within one 100-unit tile ahead after another second.
        Until(() => view.CenterFloorTransform.position.z >= Ship.position.z, 2f);
        Engine.Run(1f);
        Assert.InRange(view.CenterFloorTransform.position.z - Ship.position.z, 0f, 100f);
    }
}
